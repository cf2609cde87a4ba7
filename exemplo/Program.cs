// Console example: plays the terminal's host. Usage: dotnet run --project exemplo -- stubs/maquina.json
var terminal = new Terminal(args.Length > 0 ? args[0] : "stubs/maquina.json");
terminal.Iniciar();
Console.WriteLine(terminal.Descrever());

while (terminal.Topo != null && Console.ReadLine() is { } linha)
{
    if (linha.Trim().Length > 0)
        Console.WriteLine(terminal.Executar(linha));
}

Console.WriteLine(terminal.Topo == null ? "Fim: nenhuma tela aberta." : "Fim da entrada.");
