// The host's part, played on the console: builds the container, loads the machine data, starts the
// spraying app and runs the user's lines on the screen on top of the navigation stack.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Simulacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion;
using Solribex.Presentation.View;

public sealed class Terminal
{
    /// <summary>
    /// Because this context is installed as the thread's SynchronizationContext, awaits in the app
    /// post their continuations to it; Iniciar and Executar call Processar after each action, so
    /// the screen is read only after that posted work has been handled.
    /// </summary>
    private readonly ContextoTerminal contexto;
    /// <summary>
    /// Counts the dialogs already printed, so that Descrever prints only new ones: with 3 shown and
    /// 5 now in Dialogos, it prints the last 2 and stores 5.
    /// </summary>
    private int dialogosMostrados;

    public Terminal(string caminhoDados)
    {
        // Field initializers run before the constructor body, so Servicos already exists here. The
        // machine data is loaded before the context is taken and before any startup runs.
        Maquina.Carregar(caminhoDados);
        contexto = Servicos.GetRequiredService<ContextoTerminal>();
        SynchronizationContext.SetSynchronizationContext(contexto);
    }

    public ServiceProvider Servicos { get; } = new ControladorModeloApresentacaoAplicativoPulverizacao().Build();

    public MaquinaSimulada Maquina => Servicos.GetRequiredService<MaquinaSimulada>();

    public NavigationController Navegacao => Servicos.GetRequiredService<NavigationController>();

    public List<(string Titulo, string Mensagem)> Dialogos => Servicos.GetRequiredService<MessageDialog>().Exibidas;

    /// <summary>
    /// The screen on top is the last item of Pilha, or null when the stack is empty.
    /// </summary>
    public object? Topo => Navegacao.Pilha.LastOrDefault();

    public void Iniciar()
    {
        // The startup task is discarded rather than awaited. Processar then runs the continuations
        // it posted, so the first screen is in place when Iniciar returns.
        _ = Servicos.GetRequiredService<AplicativoPulverizacaoStartup>().Iniciar(CancellationToken.None);
        contexto.Processar();
    }

    /// <summary>Runs "NAME [ARG]": the command property NAME of the top screen, else its method NAME.</summary>
    public string Executar(string linha)
    {
        // Only the first space splits: "Selecionar Bico 3" gives the name "Selecionar" and the
        // argument "Bico 3".
        var partes = linha.Trim().Split(' ', 2);
        var argumento = partes.Length > 1 ? partes[1] : null;
        var topo = Topo!;
        // The property is looked up first, so a command property wins over a method of the same
        // name. A property that is not an ICommand falls through to the method lookup.
        if (topo.GetType().GetProperty(partes[0])?.GetValue(topo) is ICommand comando)
            comando.Execute(argumento);
        else if (topo.GetType().GetMethod(partes[0], BindingFlags.Public | BindingFlags.Instance) is { } metodo)
            metodo.Invoke(topo, metodo.GetParameters().Select(p => Converter(argumento, p.ParameterType)).ToArray());
        else
            return $"Desconhecido: {partes[0]}";

        contexto.Processar();
        return Descrever();
    }

    public string Descrever()
    {
        var texto = new StringBuilder();
        foreach (var (titulo, mensagem) in Dialogos.Skip(dialogosMostrados))
            texto.AppendLine($"[Dialogo] {titulo}: {mensagem}");
        dialogosMostrados = Dialogos.Count;

        // Pending dialogs are printed even when the stack is empty.
        if (Topo is not { } topo) return texto.Append("Pilha vazia.").ToString();

        texto.AppendLine($"== {topo.GetType().Name}");
        foreach (var propriedade in topo.GetType().GetProperties())
        {
            // Commands are skipped, and so are indexers, because GetValue on an indexer would need
            // index arguments.
            if (typeof(ICommand).IsAssignableFrom(propriedade.PropertyType) || propriedade.GetIndexParameters().Length > 0)
                continue;
            var valor = propriedade.GetValue(topo);
            // Collections are joined with ", ". Strings are also IEnumerable, so they are excluded
            // to print them whole and not char by char.
            texto.AppendLine($"  {propriedade.Name}: {(valor is IEnumerable itens and not string ? string.Join(", ", itens.Cast<object>()) : valor)}");
        }

        return texto.ToString();
    }

    /// <summary>
    /// A null argument stays null. Enums are parsed by name or number, ignoring case. Other values
    /// go through ChangeType with the invariant culture, so "1.5" reads as 1.5 whatever the
    /// machine's locale.
    /// </summary>
    private static object? Converter(string? argumento, Type tipo) =>
        argumento == null ? null
        : tipo.IsEnum ? Enum.Parse(tipo, argumento, true)
        : Convert.ChangeType(argumento, tipo, CultureInfo.InvariantCulture);
}
