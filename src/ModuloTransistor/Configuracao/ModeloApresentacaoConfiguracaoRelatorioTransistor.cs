/*
 * Builds a report for the transistor spray controller. When a run starts and an identity exists,
 * it fills the indicators: the distance travelled and each time as a percentage. It then loads
 * alarms: the device's alarm catalog is fetched once over the bus and cached in ListaAlarmes. Each
 * load rebuilds ListaBibliotecaAlarmes from the first working device's detailed and summary alarm
 * records, matching each record to the catalog by alarm identity, and keeps at most 15 entries.
 * SetMonitorDispositivos must be called before alarms load, because both record loaders read
 * MonitorDispositivos without a null check.
 */
using System.Collections.ObjectModel;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Utils;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Mathematics.Model.Dimensions;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;

public partial class
    ModeloApresentacaoConfiguracaoRelatorioTransistor : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;

    public ModeloApresentacaoConfiguracaoRelatorioTransistor(Bus bus, MessageDialog messageDialog,
        ModeloAplicacaoControladorPulverizacaoTransistor modeloAplicacaoControladorPulverizacaoTransistor)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        ModeloAplicacaoControladorPulverizacaoTransistor = modeloAplicacaoControladorPulverizacaoTransistor;

        // This list is get-only, so the catalog cache is filled in place with AddRange and is
        // never replaced.
        ListaAlarmes = new List<Alarme>();
        ListaBibliotecaAlarmes = new ObservableCollection<BibliotecaAlarme>();
    }

    public MonitorDispositivos MonitorDispositivos { get => field;
        set { if (Equals(field, value)) return; field = value; OnPropertyChanged(nameof(MonitorDispositivos)); } }

    public ModeloAplicacaoControladorPulverizacaoTransistor ModeloAplicacaoControladorPulverizacaoTransistor { get => field; set { if (Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ModeloAplicacaoControladorPulverizacaoTransistor)); } }

    public float TotalPecorrido { get => field;
        set { if (field == value) return; field = value; OnPropertyChanged(nameof(TotalPecorrido)); } }

    public Percent PocentagemTrabalhado { get => field;
        set { if (field == value) return; field = value; OnPropertyChanged(nameof(PocentagemTrabalhado)); } }

    public Percent PocentagemParado { get => field;
        set { if (field == value) return; field = value; OnPropertyChanged(nameof(PocentagemParado)); } }

    public Percent PocentagemTranslado { get => field;
        set { if (field == value) return; field = value; OnPropertyChanged(nameof(PocentagemTranslado)); } }

    public IList<Alarme> ListaAlarmes { get; }


    /// <summary>
    /// The private setter lets CarregarTodosAlarmes swap in the trimmed collection, and listeners
    /// are notified of the new instance.
    /// </summary>
    public ObservableCollection<BibliotecaAlarme> ListaBibliotecaAlarmes { get => field; private set { if (Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ListaBibliotecaAlarmes)); } }

    /// <summary>
    /// The task is discarded; alarm loading inside CarregarRelatorio goes on after this returns.
    /// </summary>
    public void RunOnRunStarting() => OnRunStarting(Void.Value);
    public void RunOnRunFinishing() => OnRunFinishing();

    public void SetMonitorDispositivos(MonitorDispositivos monitor)
    {
        MonitorDispositivos = monitor;
    }

    public async Task CarregarTodosAlarmes()
    {
        // The catalog is fetched only while the cache is empty. A failed fetch leaves it empty, so
        // the next call tries again.
        if (ListaAlarmes != null && ListaAlarmes.Count == 0)
        {
            // This reads Identidade without a check; CarregarRelatorio makes sure Identidade is
            // non-null before calling in.
            var comandoObterTodosAlarmes = new ObterTodosAlarmesTipoAplicacao(ModeloAplicacaoControladorPulverizacaoTransistor.Identidade.IdentidadeDispositivo, FabricaIdentidadeTipoAplicacao.Veiculo, 0, int.MaxValue);
            var retornoObterTodosAlarmes = await bus.Send(comandoObterTodosAlarmes).WithSync();

            // On failure this returns before the rebuild, so ListaBibliotecaAlarmes keeps its old
            // entries.
            if (!retornoObterTodosAlarmes.TryGetValue(out var alarmes, out var avisos)) return;

            ListaAlarmes.AddRange(alarmes.Itens);
        }

        // Clearing first keeps repeated calls from stacking entries. Detailed records are added
        // before summary ones, so they win the 15 slots: 12 detailed plus 8 summary matches give
        // 20 entries, and the 12 detailed plus the first 3 summary are kept.
        ListaBibliotecaAlarmes.Clear();
        CarregarApontamentoAlarme();
        CarregarApontamentoAlarmeResumido();

        // Take copies the entries into a new collection; with fewer than 15 entries, all are kept.
        ListaBibliotecaAlarmes = new ObservableCollection<BibliotecaAlarme>(ListaBibliotecaAlarmes.Take(15));
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        // CarregarRelatorio is not awaited, so this task completes before the alarms are loaded.
        CarregarRelatorio();
        return Task.CompletedTask;
    }

    private async void CarregarRelatorio()
    {
        // With no identity, the indicators and alarms keep whatever values they had before.
        if (ModeloAplicacaoControladorPulverizacaoTransistor.Identidade == null) return;

        CarregarRelatorioIndicadores();
        await CarregarTodosAlarmes().WithSync();
    }

    /// <summary>
    /// Fills the indicators from the controller's: the distance travelled, and the time worked,
    /// stopped and in transit as shares of their sum (none when no time was counted).
    /// </summary>
    private void CarregarRelatorioIndicadores()
    {
        var indicadores = ModeloAplicacaoControladorPulverizacaoTransistor.Indicadores;
        // Example: 30 min worked, 10 min stopped and 20 min in transit give a total of 3600 s,
        // which yields 50%, about 16.67% and about 33.33%.
        var total = (indicadores.TempoTrabalhado + indicadores.TempoParado + indicadores.TempoTranslado).TotalSeconds;

        TotalPecorrido = (float)indicadores.DistanciaPercorrida.Value;
        PocentagemTrabalhado = Parcela(indicadores.TempoTrabalhado);
        PocentagemParado = Parcela(indicadores.TempoParado);
        PocentagemTranslado = Parcela(indicadores.TempoTranslado);

        // The zero check avoids dividing by a zero total; in that case each share is 0.
        Percent Parcela(TimeSpan tempo) => new(total > 0 ? 100 * tempo.TotalSeconds / total : 0);
    }

    private void CarregarApontamentoAlarmeResumido()
    {
        // Only the first device in the list is read; with no device, nothing is added.
        if (MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Count == 0) return;
        var alarme = MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao[0].ColecaoApontamentoAlarmeResumido.Alarmes;

        if (alarme.Count == 0) return;

        for (var i = 0; i < alarme.Count; i++)
        {
            var apontamentoAlarme = alarme[i];

            // This is a linear search of the catalog for each record. Records whose alarm is
            // missing from the catalog are skipped. An alarm recorded several times gives one
            // entry per record, each with that record's DataHora.
            var alarmeNoSistema = ListaAlarmes.FirstOrDefault(x => x.Identidade == apontamentoAlarme.Identidade.IdentidadeAlarme);

            if (alarmeNoSistema != null)
            {
                var bibliotecaAlarme = new BibliotecaAlarme(alarmeNoSistema.Identidade, alarmeNoSistema.TraducoesNome, apontamentoAlarme.Identidade.DataHora);

                ListaBibliotecaAlarmes.Add(bibliotecaAlarme);
            }
        }
    }

    private void CarregarApontamentoAlarme()
    {
        // Works the same way as the summary loader, but reads ColecaoApontamentoAlarme.
        if (MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Count == 0) return;
        var alarme = MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao[0].ColecaoApontamentoAlarme.Alarmes;

        if (alarme.Count == 0) return;

        for (var i = 0; i < alarme.Count; i++)
        {
            var apontamentoAlarme = alarme[i];

            var alarmeNoSistema = ListaAlarmes.FirstOrDefault(x => x.Identidade == apontamentoAlarme.Identidade.IdentidadeAlarme);

            if (alarmeNoSistema != null)
            {
                var bibliotecaAlarme = new BibliotecaAlarme(alarmeNoSistema.Identidade, alarmeNoSistema.TraducoesNome, apontamentoAlarme.Identidade.DataHora);

                ListaBibliotecaAlarmes.Add(bibliotecaAlarme);
            }
        }
    }


    private void Indicadores_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (ModeloAplicacaoControladorPulverizacaoTransistor.Indicadores == null) return;

        if (e.PropertyName == nameof(ModeloAplicacaoControladorPulverizacaoTransistor.Indicadores))
        {
        }
    }
}
