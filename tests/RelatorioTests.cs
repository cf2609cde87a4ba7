/*
 * Tests the transistor report screen, and the save command of the transistor and H-bridge
 * configuration screens, on the bare container from Abertura.Container, so no terminal or
 * navigation is involved. The helper sets the device monitor and then calls RunOnRunStarting. The
 * tests read the totals and the alarm list straight after that call.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Simulacao;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;
using Solribex.Mathematics.Model.Dimensions.Length;
using Xunit;

public class RelatorioTests
{
    private static ModeloApresentacaoConfiguracaoRelatorioTransistor Relatorio(IServiceProvider servicos)
    {
        var relatorio = servicos.GetRequiredService<ModeloApresentacaoConfiguracaoRelatorioTransistor>();
        relatorio.SetMonitorDispositivos(servicos.GetRequiredService<MonitorDispositivos>());
        relatorio.RunOnRunStarting();
        return relatorio;
    }

    [Theory]
    [InlineData("pt-BR", "Pressao alta", "Tanque vazio", "Secao travada")]
    [InlineData("es-AR", "Presion alta", "Tanque vacio", "Seccion trabada")]
    [InlineData("en-US", "High pressure", "Empty tank", "Section stuck")]
    public void ORelatorioMostraIndicadoresEAlarmesNaLinguaDaCultura(string cultura, params string[] nomes)
    {
        // The culture is set before the report loads, and the alarm names come out in its
        // language.
        CultureInfo.CurrentCulture = new CultureInfo(cultura);

        var relatorio = Relatorio(Abertura.Container());

        // The working, stopped and transit shares of 62.5, 12.5 and 25 percent add up to 100 over
        // a distance of 12500.
        Assert.Equal((12500f, 62.5, 12.5, 25.0), (relatorio.TotalPecorrido, relatorio.PocentagemTrabalhado.Value,
            relatorio.PocentagemParado.Value, relatorio.PocentagemTranslado.Value));
        Assert.Equal(nomes, relatorio.ListaBibliotecaAlarmes.Select(a => a.TipoAlarme));
        // Date and hour are shown with spaces round the separators and the minute unpadded, as in
        // "14 : 5".
        Assert.Equal(("5 / 3 / 2024", "14 : 5"), (relatorio.ListaBibliotecaAlarmes[0].Data, relatorio.ListaBibliotecaAlarmes[0].Hora));
    }

    [Fact]
    public async Task OsAlarmesFicamNosQuinzePrimeirosSemRepetir()
    {
        // Twenty entries of alarm 2, one hour apart, are added to the first working device on top
        // of those already in the data.
        var relatorio = Relatorio(Abertura.Container(d => d.DispositivosTrabalhando[0].Alarmes
            .AddRange(Enumerable.Range(1, 20).Select(i => new DadosApontamento(2, new DateTime(2024, 4, 1).AddHours(i))))));

        // Loading again after RunOnRunStarting must not duplicate anything. The list stays capped
        // at 15 entries, the three alarm definitions appear once each, and no entry of alarm 3 is
        // among the 15.
        await relatorio.CarregarTodosAlarmes();

        Assert.Equal(15, relatorio.ListaBibliotecaAlarmes.Count);
        Assert.Equal(3, relatorio.ListaAlarmes.Count);
        Assert.DoesNotContain(relatorio.ListaBibliotecaAlarmes, a => a.IdentidadeAlarme.Valor == 3);
    }

    [Fact]
    public void SemControladorORelatorioNaoCarregaNada()
    {
        var relatorio = Relatorio(Abertura.Container(d => d.Controlador = null));

        Assert.Equal(0, relatorio.TotalPecorrido);
        Assert.Empty(relatorio.ListaBibliotecaAlarmes);
    }

    [Theory]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoTransistor), true)]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoOpcaoPonteH), true)]
    [InlineData(typeof(ModeloApresentacaoConfiguracaoTransistor), false)]
    public void SalvarGravaALarguraNoControladorEOReinicia(Type tipo, bool comMonitor)
    {
        var servicos = Abertura.Container();
        var monitor = servicos.GetRequiredService<MonitorDispositivos>();
        // dynamic lets the same steps drive both screen types through the same member names.
        dynamic tela = servicos.GetRequiredService(tipo);
        if (comMonitor) tela.SetMonitorDispositivos(monitor);
        // Selecionado is cleared, so a value after saving can only come from the save.
        monitor.MonitorDispositivosTrabalhando.Selecionado = null;
        (tela.LarguraDoTrabalho, tela.MetreGpsAteOSensorX, tela.MetreGpsAteOSensorY) = (new Metre(30), new Metre(2), new Metre(-4));

        tela.ComandoSalvar.Execute(null);

        // The H-bridge screen also saves into the transistor application model's controller, and
        // the negative Y offset is stored as given.
        var controlador = servicos.GetRequiredService<ModeloAplicacaoControladorPulverizacaoTransistor>().Controlador!;
        Assert.Equal((30.0, 2.0, -4.0), (controlador.LarguraDoTrabalho.Value, controlador.MetreGpsAteOSensorX.Value,
            controlador.MetreGpsAteOSensorY.Value));
        // Only a screen that was given the monitor restarts its selection after saving.
        Assert.Equal(comMonitor, monitor.MonitorDispositivosTrabalhando.Selecionado != null);
    }

    [Fact]
    public void SemControladorSalvarNaoFazNada()
    {
        var servicos = Abertura.Container(d => d.Controlador = null);
        var monitor = servicos.GetRequiredService<MonitorDispositivos>();
        var tela = servicos.GetRequiredService<ModeloApresentacaoConfiguracaoTransistor>();
        tela.SetMonitorDispositivos(monitor);

        tela.ComandoSalvar.Execute(null);

        // Selecionado is not cleared here; it is set from the start and is still set after a save
        // that finds no controller.
        Assert.NotNull(monitor.MonitorDispositivosTrabalhando.Selecionado);
    }
}
