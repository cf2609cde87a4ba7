/*
 * Holds the work width and the GPS-to-sensor X and Y offsets that the user edits, and raises a
 * change notification only when one of them really changes. Saving writes these values onto the
 * controller of the shared transistor application model and then restarts that controller. The
 * restart needs the device monitor passed in through SetMonitorDispositivos first; without it the
 * values are written but no restart happens. The restart runs the finalize command, polls every
 * 500 ms until the working monitor has no selection, then runs the initialize command.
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

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;

public class
    ModeloApresentacaoConfiguracaoOpcaoPonteH : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;
    /// <summary>
    /// Stays null until SetMonitorDispositivos is called, and ReiniciarControlador skips the whole
    /// restart while it is null.
    /// </summary>
    private MonitorDispositivos monitorDispositivos;

    public ModeloApresentacaoConfiguracaoOpcaoPonteH(Bus bus, MessageDialog messageDialog, ModeloAplicacaoControladorPulverizacaoTransistor modeloAplicacaoControladorPulverizacaoTransistor)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        ModeloAplicacaoControladorPulverizacaoTransistor = modeloAplicacaoControladorPulverizacaoTransistor;
        ComandoSalvar = new SynchronizedCommand(FuncaoSalvar);
    }

    public ICommand ComandoSalvar { get => field; set { if (Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ComandoSalvar)); } }

    public ModeloAplicacaoControladorPulverizacaoTransistor ModeloAplicacaoControladorPulverizacaoTransistor { get; }

    public Metre LarguraDoTrabalho { get => field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(LarguraDoTrabalho)); } }

    public Metre MetreGpsAteOSensorX { get => field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(MetreGpsAteOSensorX)); } }

    public Metre MetreGpsAteOSensorY { get => field; set { if (field == value) return; field = value; OnPropertyChanged(nameof(MetreGpsAteOSensorY)); } }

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
        // Both the identity and the controller must exist, so no partial write can happen.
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

        // If nothing is selected already, the loop is skipped and initialize runs at once.
        while (monitorDispositivos.MonitorDispositivosTrabalhando.Selecionado != null)
        {
            await Task.Delay(500).NoSync();

            cont++;

            // The delay comes before the count, so ten passes mean about 5 seconds of waiting
            // before the error path runs.
            if (cont >= 10)
            {
                await messageDialog.ShowAsync("Erro trocando largura fechando aplicação", "Erro", EventLevel.Error).WithSync();
                await Finish(Void.Value).WithSync();
                // Ends the process, so initialize below is never reached on this path.
                Environment.Exit(0);
            }
        }

        // Runs only after the selection has cleared, so finalize and initialize never overlap.
        ModeloAplicacaoControladorPulverizacaoTransistor.ComandoInicializar.Execute(null);
    }
}
