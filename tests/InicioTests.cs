/*
 * Checks, through Abertura, that starting the app leaves a single screen, the spraying home
 * screen, which shares the container's header object. It also checks that the app's container
 * resolves each listed type and registers NavigationController only once.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.InicializacaoDados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;
using Xunit;

public class InicioTests
{
    [Fact]
    public void IniciarAbreATelaInicialComORelogioDoCabecalho()
    {
        var terminal = Abertura.Iniciar();

        var tela = Assert.IsType<ModeloApresentacaoTelaInicialPulverizacao>(Assert.Single(terminal.Navegacao.Pilha));
        // Assert.Same shows the screen holds the very instance the container gives, not a copy.
        Assert.Same(terminal.Servicos.GetRequiredService<InformacaoHeader>(), tela.InformacaoHeader);
        // The header clock must be within one minute of now, so it was set at startup and is not a
        // default value.
        Assert.True(DateTime.Now - tela.InformacaoHeader.Horario < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void OContainerRegistraOsServicosCompartilhadosUmaVez()
    {
        // GetServices returns one instance per registration, so a second registration of
        // NavigationController would fail Single.
        Assert.Single(Abertura.Container().GetServices<Solribex.Presentation.View.NavigationController>());
    }

    [Theory]
    [InlineData(typeof(AplicativoPulverizacaoStartup))]
    [InlineData(typeof(ModeloApresentacaoOpcoesControladorPulverizacao))]
    [InlineData(typeof(ComunicacaoPortaSerial))]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoOpcaoPonteH))]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoTransistor))]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoRelatorioTransistor))]
    [InlineData(typeof(ModeloApresentacaoConfiguracoesDoFluxometro))]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoPulverizacaoPonteH))]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoPulverizacaoTransistor))]
    public void OContainerDoAplicativoResolveCadaRegistro(Type tipo)
    {
        // GetRequiredService throws when the type or any of its dependencies cannot be built, so a
        // broken registration fails the case with an exception.
        Assert.NotNull(Abertura.Container().GetRequiredService(tipo));
    }
}
