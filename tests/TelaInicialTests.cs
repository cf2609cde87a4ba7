/*
 * Drives the spraying start screen through the simulated terminal. Each test starts it with
 * Abertura.Iniciar, sends button and answer commands by name, and checks the navigation stack, the
 * screen's texts and the session stored in the machine data. BtnInstalar works only after
 * ObterStrings has run, and ObterStrings itself may push the app configuration screen.
 */
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarCampo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Xunit;

public class TelaInicialTests
{
    /// <summary>
    /// Operator and vehicle names follow the session's ids. The controller name follows the
    /// device's record: Transistor for device 1 and PonteH for device 2.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 1, "Carlos Lima", "Pulverizador 3000", "Transistor")]
    [InlineData(2, 1, 2, "Ana Souza", "Autopropelido 2500", "PonteH")]
    public void ObterStringsMostraOperadorVeiculoEControlador(int dispositivo, int operador, int veiculo,
        string nomeOperador, string nomeVeiculo, string controlador)
    {
        var terminal = Abertura.Iniciar(d => (d.Sessao.Dispositivo, d.Sessao.Operador, d.Sessao.Veiculo) = (dispositivo, operador, veiculo));
        var tela = (ModeloApresentacaoTelaInicialPulverizacao)terminal.Topo!;

        terminal.Executar("ObterStrings");

        Assert.Equal((nomeOperador, nomeVeiculo, controlador, true),
            (tela.NomeOperador, tela.NomePulverizacao, tela.NomeDoAplicativo, tela.IsAplicativoEnabled));
    }

    [Fact]
    public void SemTipoDeControladorObterStringsPedeAConfiguracaoQueValeNaProxima()
    {
        var terminal = Abertura.Iniciar(d => d.Sessao.Dispositivo = 3);
        var tela = (ModeloApresentacaoTelaInicialPulverizacao)terminal.Topo!;

        terminal.Executar("ObterStrings");
        // Device 3 has no controller type, so the text asks for one, the app is disabled, and the
        // app configuration screen is pushed to choose it.
        Assert.Equal(("Selecione Tipo de Controlador", false), (tela.NomeDoAplicativo, tela.IsAplicativoEnabled));
        Assert.IsType<ModeloApresentacaoConfiguracaoAplicativoPulverizacao>(terminal.Topo);

        // The choice made there shows on the next ObterStrings, which then reads PonteH and
        // enables the app.
        terminal.Executar("Escolher PonteH");
        terminal.Executar("ObterStrings");
        Assert.Equal(("PonteH", true), (tela.NomeDoAplicativo, tela.IsAplicativoEnabled));
    }

    [Fact]
    public void BtnNavegacaoGravaOTrabalhoEscolhidoNaSessaoEAbreAsOpcoes()
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnNavegacao");
        terminal.Executar("Escolher 2");
        // Choosing job 2 writes it into the session, and the options screen opens.
        Assert.Equal(2, terminal.Maquina.Dados.Sessao.Trabalho);
        Assert.Contains(terminal.Navegacao.Pilha, t => t is ModeloApresentacaoOpcoesControladorPulverizacao);

        // This steps back from the configuration and options screens to the start screen. Opening
        // navigation again shows job 2 as current, as stored in the session.
        terminal.Executar("FuncaoVoltar");
        terminal.Executar("BtnVoltar");
        terminal.Executar("BtnNavegacao");
        Assert.Equal(new IdentidadeTrabalho(2), ((ModeloApresentacaoGerenciamentoTrabalho)terminal.Topo!).TrabalhoAtual);
    }

    [Theory]
    [InlineData("Voltar")]
    [InlineData("Escolher 99")]
    public void BtnNavegacaoSemEscolhaOuComSessaoRecusadaNaoAbreNada(string resposta)
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnNavegacao");
        terminal.Executar(resposta);

        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(Assert.Single(terminal.Navegacao.Pilha));
        Assert.Null(terminal.Maquina.Dados.Sessao.Trabalho);
    }

    [Fact]
    public void BtnGerenciarAbreOsCampos()
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnGerenciar");

        var campos = Assert.IsType<ModeloApresentacaoGerenciamentoCampo>(terminal.Topo);
        // Fields are listed as number and name.
        Assert.Equal(["1 Fazenda Boa Vista", "2 Sitio Agua Limpa"], campos.Campos);
        terminal.Executar("Voltar");
        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(terminal.Topo);
    }

    [Fact]
    public void BtnConfiguracaoAbreAConfiguracaoDoAplicativoSoPeloTipoDeControlador()
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnConfiguracao");
        Assert.Equal("Configurar Aplicativo Pulverizacao", ((ModeloApresentacaoTelaSelecaoConfiguracao)terminal.Topo!).Titulo);
        // Only ConfigurarTipoControlador leads on; ConfigurarAplicativo just returns to the start
        // screen.
        terminal.Executar("Clicar ConfigurarAplicativo");
        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(terminal.Topo);

        terminal.Executar("BtnConfiguracao");
        terminal.Executar("Clicar ConfigurarTipoControlador");
        Assert.IsType<ModeloApresentacaoConfiguracaoAplicativoPulverizacao>(terminal.Topo);
    }

    [Fact]
    public void BtnInstalarSoAbreDepoisDeConhecidoOTipoDeControlador()
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnInstalar");
        // Before ObterStrings, BtnInstalar does nothing. Afterwards it opens installation for app
        // 1, with the single controller type 3 found in this data.
        Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(terminal.Topo);

        terminal.Executar("ObterStrings");
        terminal.Executar("BtnInstalar");
        var instalacao = Assert.IsType<ModeloApresentacaoTelaSelecaoInstalacaoPulverizacao>(terminal.Topo);
        Assert.Equal(1, instalacao.Aplicativo.Valor);
        Assert.Equal(3, Assert.Single(instalacao.TiposControlador).Valor);
    }

    [Fact]
    public void BtnVoltarFechaATelaInicial()
    {
        var terminal = Abertura.Iniciar();

        terminal.Executar("BtnVoltar");

        // BtnVoltar pops the start screen itself, leaving the stack empty.
        Assert.Empty(terminal.Navegacao.Pilha);
    }
}
