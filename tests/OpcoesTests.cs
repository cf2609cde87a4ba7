/*
 * Tests the controller-options screen, reached from the start screen by the navigation button and
 * choosing job 1. Each test sets only the session's device before the terminal starts, then checks
 * the screen on top of the navigation stack or the dialogs shown.
 */
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;
using Xunit;

public class OpcoesTests
{
    private static Terminal AbrirOpcoes(int dispositivo)
    {
        var terminal = Abertura.Iniciar(d => d.Sessao.Dispositivo = dispositivo);
        terminal.Executar("BtnNavegacao");
        terminal.Executar("Escolher 1");
        return terminal;
    }

    /// <summary>
    /// Devices 1 and 2 carry default configuration values 1 and 2, the Transistor and PonteH values
    /// of TipoAplicacaoPulverizacao, and each opens its own configuration screen over the options
    /// screen.
    /// </summary>
    [Theory]
    [InlineData(1, typeof(ModeloApresentacaoConfiguracaoPulverizacaoTransistor))]
    [InlineData(2, typeof(ModeloApresentacaoConfiguracaoPulverizacaoPonteH))]
    public void AsOpcoesAbremATelaDoControladorConfiguradoComASessao(int dispositivo, Type tela)
    {
        var terminal = AbrirOpcoes(dispositivo);

        var pulverizacao = Assert.IsAssignableFrom<ModeloApresentacaoConfiguracaoPulverizacao>(terminal.Topo);
        Assert.IsType(tela, pulverizacao);
        Assert.Equal(dispositivo, pulverizacao.SessaoDoDispositivo!.Identidade.IdentidadeDispositivo.Valor);

        terminal.Executar("FuncaoVoltar");
        var opcoes = Assert.IsType<ModeloApresentacaoOpcoesControladorPulverizacao>(terminal.Topo);
        Assert.Equal(dispositivo, opcoes.DispositivoAplicativo.ConfiguracaoPadrao.Valor);
        terminal.Executar("BtnVoltar");
        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(terminal.Topo);
    }

    [Fact]
    public void DispositivoSemTipoDeControladorNaoAbreTelaDePulverizacao()
    {
        // Device 3's configuration value 0 matches neither controller type, so no spraying screen
        // is pushed.
        var terminal = AbrirOpcoes(3);

        var opcoes = Assert.IsType<ModeloApresentacaoOpcoesControladorPulverizacao>(terminal.Topo);
        Assert.Equal(0, opcoes.DispositivoAplicativo.ConfiguracaoPadrao.Valor);
    }

    [Fact]
    public void DispositivoNaoCadastradoAvisaEVolta()
    {
        var terminal = AbrirOpcoes(4);

        // Device 4 has no record, so the warning is shown once and the options screen is not kept
        // on the stack.
        Assert.Equal(("Dispositivo Aplicativo Nao Cadastrado", "DispositivoNaoCadastrado"), Assert.Single(terminal.Dialogos));
        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(Assert.Single(terminal.Navegacao.Pilha));
    }
}
