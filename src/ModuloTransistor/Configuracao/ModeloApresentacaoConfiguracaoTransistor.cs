/*
 * Holds the work width and the GPS-to-sensor X and Y offsets that the user edits, and notifies
 * listeners only when a value changes. Saving copies them onto the controller of the shared
 * transistor application model and restarts it. The restart needs SetMonitorDispositivos to be
 * called first; otherwise the values are written but the controller is not restarted. The restart
 * runs finalize, polls every 500 ms until the working monitor has no selection, then runs
 * initialize.
 */
using System.ComponentModel;
using System.Windows.Input;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;

public class ModeloApresentacaoConfiguracaoTransistor : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;
    /// <summary>
    /// Remains null until SetMonitorDispositivos is called; while it is null, ReiniciarControlador
    /// returns without finalizing or initializing.
    /// </summary>
    private MonitorDispositivos monitorDispositivos;

    public ModeloApresentacaoConfiguracaoTransistor(Bus bus, MessageDialog messageDialog, ModeloAplicacaoControladorPulverizacaoTransistor modeloAplicacaoControladorPulverizacaoTransistor)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        ModeloAplicacaoControladorPulverizacaoTransistor = modeloAplicacaoControladorPulverizacaoTransistor;
        ComandoSalvar = new SynchronizedCommand(FuncaoSalvar);
    }

    public ICommand ComandoSalvar { get => field; set { if (Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ComandoSalvar)); } }

    public ModeloAplicacaoControladorPulverizacaoTransistor ModeloAplicacaoControladorPulverizacaoTransistor { get; }

    public Metre LarguraDoTrabalho  { get=> field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(LarguraDoTrabalho)); } }

    public Metre MetreGpsAteOSensorX  { get=> field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(MetreGpsAteOSensorX)); } }

    public Metre MetreGpsAteOSensorY  { get=> field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(MetreGpsAteOSensorY)); } }

    public void SetMonitorDispositivos(MonitorDispositivos monitor)
    {
        monitorDispositivos = monitor;
    }

    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    private void OnModeloApresentacaoControladorPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(ModeloAplicacaoControladorPulverizacaoTransistor.Controlador)) return;

        if (ModeloAplicacaoControladorPulverizacaoTransistor.Controlador == null)
        {
        }
    }

    private async Task FuncaoSalvar()
    {
        // Both the identity and the controller are required, so no value is written unless all
        // three can be.
        if (ModeloAplicacaoControladorPulverizacaoTransistor.Identidade == null || ModeloAplicacaoControladorPulverizacaoTransistor.Controlador == null) return;

        var controlador = ModeloAplicacaoControladorPulverizacaoTransistor.Controlador;
        controlador.LarguraDoTrabalho = LarguraDoTrabalho;
        controlador.MetreGpsAteOSensorX = MetreGpsAteOSensorX;
        controlador.MetreGpsAteOSensorY = MetreGpsAteOSensorY;

        // A new width only takes effect once the controller restarts.
        await ReiniciarControlador().WithSync();
    }

    private async Task ReiniciarControlador()
    {
        if (monitorDispositivos == null) return;

        ModeloAplicacaoControladorPulverizacaoTransistor.ComandoFinalizar.Execute(null);
        var cont = 0;

        // If nothing is selected already, the loop is skipped and initialize follows at once.
        while (monitorDispositivos.MonitorDispositivosTrabalhando.Selecionado != null)
        {
            await Task.Delay(500).NoSync();

            cont++;

            // Each pass waits 500 ms before counting, so the error path starts after about 5
            // seconds.
            if (cont >= 10)
            {
                await messageDialog.ShowAsync("Erro trocando largura fechando aplicação", "Erro", EventLevel.Error).WithSync();
                await Finish(Void.Value).WithSync();
                // Terminates the process, so initialize is never reached after a timeout.
                Environment.Exit(0);
            }
        }

        // Runs only once the selection has cleared, so initialize never overlaps finalize.
        ModeloAplicacaoControladorPulverizacaoTransistor.ComandoInicializar.Execute(null);
    }
}
