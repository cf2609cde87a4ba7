using Microsoft.Extensions.DependencyInjection;
using Simulacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion;

/// <summary>The machine data of stubs/maquina.json, adjusted by each test before the app starts.</summary>
static class Abertura
{
    public static readonly string Dados = Path.Combine(AppContext.BaseDirectory, "maquina.json");

    public static Terminal Iniciar(Action<DadosMaquina>? ajuste = null)
    {
        var terminal = new Terminal(Dados);
        ajuste?.Invoke(terminal.Maquina.Dados);
        terminal.Iniciar();
        return terminal;
    }

    /// <summary>The container alone, with no terminal context, for code that waits on timers.</summary>
    public static ServiceProvider Container(Action<DadosMaquina>? ajuste = null)
    {
        var servicos = new ControladorModeloApresentacaoAplicativoPulverizacao().Build();
        var maquina = servicos.GetRequiredService<MaquinaSimulada>();
        maquina.Carregar(Dados);
        ajuste?.Invoke(maquina.Dados);
        return servicos;
    }
}
