/*
 * Exercises ComunicacaoPortaSerial against the simulated machine: listing ports, connecting and
 * disconnecting, and waiting for control modules and for the electronics of a configuration. Each
 * test resolves the service from Abertura.Container() and connects before waiting, since the waits
 * act on the connected port. The last test keeps the container so it can read the simulated
 * machine after a reconfiguration.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.InicializacaoDados;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Xunit;

public class PortaSerialTests
{
    /// <summary>
    /// One requester identity is shared by every call in these tests.
    /// </summary>
    private static readonly IdentidadeDispositivo Solicitante = new(1);

    private static ComunicacaoPortaSerial Comunicacao() =>
        Abertura.Container().GetRequiredService<ComunicacaoPortaSerial>();

    /// <summary>
    /// Pairs application 1 with the given configuration value.
    /// </summary>
    private static IdentidadeConfiguracaoAplicativo Configuracao(ushort valor) => new(new IdentidadeAplicativo(1), valor);

    [Fact]
    public async Task AtualizarPortaSerialListaAsPortasDaMaquina()
    {
        // The simulated machine exposes exactly these two ports, in this order.
        Assert.Equal(["/dev/ttyUSB0", "/dev/ttyUSB1"], await Comunicacao().AtualizarPortaSerial());
    }

    [Fact]
    public async Task ConectarSoNumaPortaExistenteEDepoisNaoEnviaMais()
    {
        var comunicacao = Comunicacao();

        // A port the machine does not list is refused while nothing is connected.
        Assert.False(await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyS9"));
        Assert.True(await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyUSB0"));
        // Once connected, a further connect reports success even for the missing port.
        Assert.True(await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyS9"));
    }

    [Fact]
    public async Task DesconectarSoQuandoConectado()
    {
        var comunicacao = Comunicacao();
        await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyUSB1");

        Assert.True(await comunicacao.DesconectarPortaSerial(Solicitante));
        // The second disconnect fails because the first already closed the connection.
        // Reconnecting afterwards works again.
        Assert.False(await comunicacao.DesconectarPortaSerial(Solicitante));

        Assert.True(await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyUSB0"));
        Assert.True(await comunicacao.DesconectarPortaSerial(Solicitante));
    }

    [Fact]
    public async Task AguardarTrcControleDevolveOModuloDoTipoPedidoOuNulo()
    {
        var comunicacao = Comunicacao();
        await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyUSB0");
        var controlador35 = new IdentidadeTrcControle(IdentidadeTrcControle.Tipo.Controlador35);

        // On ttyUSB0, a Controlador35 module is found, with microcontroller identity 11. The
        // NaoConfigurado type finds nothing and yields null.
        Assert.Equal(11, (await comunicacao.AguardarTrcControle(Solicitante, controlador35, 1)).IdentidadeMicrocontrolador.Valor);
        Assert.Null(await comunicacao.AguardarTrcControle(Solicitante, new(IdentidadeTrcControle.Tipo.NaoConfigurado), 1));
    }

    [Theory]
    [InlineData("/dev/ttyUSB0", 6)]
    [InlineData("/dev/ttyUSB0", 7)]
    [InlineData("/dev/ttyUSB1", 1)]
    public async Task AguardarEletronicaAchaOModuloDaConfiguracao(string porta, ushort configuracao)
    {
        var comunicacao = Comunicacao();
        await comunicacao.ConectarPortaSerial(Solicitante, porta);

        // Each case pairs a port with a configuration whose module sits on that port.
        Assert.True(await comunicacao.AguardarEletronica(Solicitante, Configuracao(configuracao), 1, false));
    }

    [Fact]
    public async Task AguardarEletronicaReconfiguraOModuloQuandoPedido()
    {
        var servicos = Abertura.Container();
        var comunicacao = servicos.GetRequiredService<ComunicacaoPortaSerial>();
        await comunicacao.ConectarPortaSerial(Solicitante, "/dev/ttyUSB1");

        // Without the reconfigure flag, configuration 6 is not found on ttyUSB1.
        Assert.False(await comunicacao.AguardarEletronica(Solicitante, Configuracao(6), 1, false));
        // With the flag set, the wait succeeds. The assertion below shows that the first module of
        // the second port in the machine data became Controlador35, which is why the same
        // container is kept.
        Assert.True(await comunicacao.AguardarEletronica(Solicitante, Configuracao(6), 1, true));
        Assert.Equal(IdentidadeTrcControle.Tipo.Controlador35,
            servicos.GetRequiredService<Simulacao.MaquinaSimulada>().Dados.PortasSeriais[1].Modulos[0].Tipo);
    }
}
