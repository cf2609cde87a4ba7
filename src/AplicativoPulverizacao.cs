/*
 * Runs the spraying application screen. On start it runs the base startup, then asks the
 * bus-backed repository to load or initialize the device-application record for the current
 * session's device. If that fails, it shows the warning in a dialog and goes back. Otherwise it
 * stores the record and initializes configuration from the record's default configuration.
 * Replacing the record raises a property-change notification so bound views refresh.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.DispositivoAplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

/// <summary>
/// Base for spraying applications that show two configuration presenters, each built from a factory
/// for a device-session presenter.
/// </summary>
public abstract class AplicativoPulverizacao<TConfig0, TConfig1>
    : ModeloApresentacaoAplicativo<TConfig0, TConfig1>
    where TConfig0 : ModeloApresentacaoConfiguracao
    where TConfig1 : ModeloApresentacaoConfiguracao
{
    protected AplicativoPulverizacao(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizationContext,
        Factory<PresenterBase<TConfig0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<TConfig1, SessaoDoDispositivo, Void>> fabrica1)
        : base(bus, messageDialog, synchronizationContext, navigationController,
            fabrica0, fabrica1)
    {
        // Starts with an empty record so the property is never null before OnRunStarting swaps in
        // the loaded one.
        DispositivoAplicativo = new DispositivoAplicativo<ParametrosAplicativoPulverizacao>();
    }

    /// <summary>
    /// Every subclass reports the same spraying identity, whatever its configuration types.
    /// </summary>
    public override IdentidadeAplicativo IdentidadeAplicativo =>
        FabricaIdentidadeAplicativo.Pulverizacao;

    public DispositivoAplicativo<ParametrosAplicativoPulverizacao> DispositivoAplicativo
    {
        get;
        private set
        {
            // Assigning a value equal by == to the current one raises no notification.
            if (field == value)
                return;

            field = value;

            OnPropertyChanged(nameof(DispositivoAplicativo));
        }
    }

    protected override async Task OnRunStarting(Void input)
    {
        // The base startup finishes before the repository is queried.
        await base.OnRunStarting(input).WithSync();

        // The session's device identity goes in as both identifiers, and the default token means
        // this load cannot be cancelled from here.
        var resultado =
            await RepositorioDispositivoAplicativoPulverizacao.ObterOuInicializar(
                Bus,
                SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                default(CancellationToken)
            ).WithSync();

        // On failure the early return skips the assignment and the configuration step, so the
        // empty record from the constructor stays.
        if (resultado.TryGetValue(out var dispositivoAplicativo, out var resultadoAviso) is false)
        {
            await MessageDialog.ShowAsync(
                "Dispositivo Aplicativo Nao Cadastrado",
                resultadoAviso.ToString()
            ).WithSync();

            VoltarComBackButtonPress();
            return;
        }

        // Assigned before InicializarConfiguracao so the configuration screens read the loaded
        // settings; the stored controller type (1 transistor, 2 H-bridge) picks the screen.
        DispositivoAplicativo = dispositivoAplicativo;

        await InicializarConfiguracao(DispositivoAplicativo.ConfiguracaoPadrao.Valor, false).WithSync();
    }
}
