/*
 * Drives the start screen of the spraying application. It finds the current device session, fills
 * in the operator, vehicle and application labels that the view binds to, and turns button presses
 * into pushes of child screens on the navigation controller. OnRunStarting stores the session
 * identity. ObterStrings and the navigation and configuration buttons depend on that identity and
 * do nothing until it is set. The application lookup fills identidadesTiposControlador, which the
 * install button needs, or pushes the application configuration screen when no known controller
 * type is configured.
 */
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Comandos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarCampo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using System.Runtime.CompilerServices;
using System.Threading;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Threading;

public class ModeloApresentacaoTelaInicialPulverizacao : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// Every query and command goes through this bus. Each Send result is unpacked with TryGetValue
    /// together with an enum of warnings.
    /// </summary>
    private readonly Bus bus;

    /// <summary>
    /// ContextSwitcher switches to this context before the application lookup pushes the
    /// configuration screen, so that push runs on it.
    /// </summary>
    private readonly SynchronizationContext synchronizationContext;

    private readonly NavigationController navigationController;

    private readonly PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>
        apresentacaoTelaGerenciarTrabalho;

    private readonly PresenterBase<ModeloApresentacaoOpcoesControladorPulverizacao, Void, Void>
        apresentacaoOpcoesControladorPulverizacao;

    private readonly PresenterBase<ModeloApresentacaoTelaSelecaoInstalacaoPulverizacao,
            Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>
        apresentacaoTelaSelecaoInstalacaoPulverizacao;

    private readonly PresenterBase<ModeloApresentacaoConfiguracaoAplicativoPulverizacao, Void, Void>
        apresentacaoConfiguracaoAplicativo;

    private readonly PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracao, string, BotaoClickado>
        apresentacaoTelaSelecaoConfiguracao;

    private readonly PresenterBase<ModeloApresentacaoGerenciamentoCampo, Void, Void> apresentacaoGerenciamentoCampo;

    /// <summary>
    /// Set only in OnRunStarting, and only when the session query succeeds with no warnings. While
    /// it is null, the lookups and the navigation and configuration buttons return at once.
    /// </summary>
    private IdentidadeSessaoDoDispositivo? identidadeSessaoDoDispositivo;


    /// <summary>
    /// Holds one controller type chosen from the configured default. It stays null when the default
    /// is neither 1 nor 2 or the lookup fails, and then the install button does nothing.
    /// </summary>
    private IdentidadeTipoControlador[]? identidadesTiposControlador;

    /// <summary>
    /// The last job returned by the job management screen. It is passed back in on the next press
    /// so that screen opens with it, and it is overwritten, possibly with null, by whatever that
    /// screen returns.
    /// </summary>
    private IdentidadeTrabalho? idTrabalho;

    /// <summary>
    /// Wraps each button handler in a SynchronizedCommand with useSyncContext set, and creates each
    /// child presenter from its factory exactly once. Repeated presses therefore push the same
    /// presenter instances.
    /// </summary>
    public ModeloApresentacaoTelaInicialPulverizacao(Bus bus, SynchronizationContext synchronizationContext,
        NavigationController navigationController, InformacaoHeader informacaoHeader,
        Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho,
            IdentidadeTrabalho, IdentidadeTrabalho>> fabricaTelaGerenciarTrabalho,
        Factory<PresenterBase<ModeloApresentacaoOpcoesControladorPulverizacao, Void, Void>>
            fabricaOpcoesControladorPulverizacao,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoAplicativoPulverizacao, Void, Void>>
            fabricaApresentacaoConfiguracaoAplicativo,
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoInstalacaoPulverizacao, Tuple<IdentidadeAplicativo,
            IdentidadeTipoControlador[]>, Void>>
            fabricaApresentacaoTelaSelecaoInstalacaoPulverizacao,
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracao, string,
            BotaoClickado>> fabricaApresentacaoTelaSelecaoConfiguracao,
        Factory<PresenterBase<ModeloApresentacaoGerenciamentoCampo, Void, Void>>
            fabricaApresentacaoGerenciamentoCampo
    )
    {
        this.bus = bus;
        this.synchronizationContext = synchronizationContext;
        this.navigationController = navigationController;
        InformacaoHeader = informacaoHeader;
        BtnVoltar = new SynchronizedCommand(TaskBtnVoltar, useSyncContext: true);
        BtnNavegacao = new SynchronizedCommand(TaskBtnNavegacao, useSyncContext: true);
        BtnGerenciar = new SynchronizedCommand(TaskBtnGerenciar, useSyncContext: true);
        BtnConfiguracao = new SynchronizedCommand(TaskBtnConfiguracao, useSyncContext: true);
        BtnInstalar = new SynchronizedCommand(TaskBtnInstalar, useSyncContext: true);
        
        apresentacaoTelaGerenciarTrabalho = fabricaTelaGerenciarTrabalho.Create();
        apresentacaoOpcoesControladorPulverizacao = fabricaOpcoesControladorPulverizacao.Create();
        apresentacaoConfiguracaoAplicativo = fabricaApresentacaoConfiguracaoAplicativo.Create();
        apresentacaoTelaSelecaoInstalacaoPulverizacao = fabricaApresentacaoTelaSelecaoInstalacaoPulverizacao.Create();
        apresentacaoTelaSelecaoConfiguracao = fabricaApresentacaoTelaSelecaoConfiguracao.Create();
        apresentacaoGerenciamentoCampo = fabricaApresentacaoGerenciamentoCampo.Create();
    }

    /// <summary>
    /// Like the other command properties below, the setter raises PropertyChanged only when Equals
    /// finds a different command, so bindings refresh only on a real change.
    /// </summary>
    public ICommand BtnVoltar
    {
        get => field;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BtnVoltar));
        }
    }

    public ICommand BtnNavegacao
    {
        get => field;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BtnNavegacao));
        }
    }

    public ICommand BtnGerenciar
    {
        get => field;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BtnGerenciar));
        }
    }

    public ICommand BtnConfiguracao
    {
        get => field;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BtnConfiguracao));
        }
    }
    public ICommand BtnInstalar
    {
        get => field;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(BtnInstalar));
        }
    }
    /// <summary>
    /// The text properties compare ordinally, so a change in letter case alone still counts as a
    /// change and raises PropertyChanged.
    /// </summary>
    public string NomeOperador
    {
        get => field;
        set
        {
            if (String.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(NomeOperador));
        }
    }

    public string NomePulverizacao
    {
        get => field;
        set
        {
            if (String.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(NomePulverizacao));
        }
    }
    public string NomeDoAplicativo
    {
        get => field;
        set
        {
            if (String.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(NomeDoAplicativo));
        }
    }
    /// <summary>
    /// ObterNomeDoAplicativo sets this true for configured defaults 1 and 2 and false for any other
    /// value.
    /// </summary>
    public bool IsAplicativoEnabled
    {
        get => field;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsAplicativoEnabled));
        }
    }

    /// <summary>
    /// Header shared with the view. Its clock is started in OnRunStarting.
    /// </summary>
    public InformacaoHeader InformacaoHeader { get; }


    /// <summary>
    /// Waits for the operator and vehicle lookup to finish before starting the application lookup,
    /// so the names are set before that lookup may push the configuration screen. Because the
    /// method is async void, callers cannot await its completion.
    /// </summary>
    public async void ObterStrings()
    {
        await ObterNomeOperadorPulverizacao()
            .WithSync();
        await ObterNomeDoAplicativo()
            .WithSync();
    }
    protected override async Task OnRunStarting(Void input)
    {
        // Sent without arguments to get the current session. Only a value with the warning Nenhum
        // is accepted; any other outcome leaves identidadeSessaoDoDispositivo unchanged.
        var consulta = await bus.Send(new ObterSessaoDoDispositivo())
            .WithSync();

        if (consulta.TryGetValue(out var sessaoDoDispositivo, out var avisosSessaoDoDispositivo) &&
            avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
        {
            identidadeSessaoDoDispositivo = sessaoDoDispositivo.Identidade;
        }
        

        // The header clock starts whether or not a session was found.
        InformacaoHeader.StartHorario();
    }

    protected override Task OnRunFinishing()
    {

        // Disposes through the base class when the run finishes, then reports completion at once.
        base.Dispose();
        return Task.CompletedTask;
    }

    private async Task TaskBtnVoltar()
    {
        
        // Removes this presenter from the navigation stack, which returns to the previous screen.
        await navigationController.PopAsync(this)
            .WithSync();
        
    }

    private async Task ObterNomeDoAplicativo()
    {
        
        // With no session there is no device to query, so the label, the enabled flag and the
        // controller types keep their current values.
        if (identidadeSessaoDoDispositivo == null)
        {
            return;
        }

        // Gets or initialises the device's spraying application record, passing the device
        // identity for both parameters.
        var result = await RepositorioDispositivoAplicativoPulverizacao
            .ObterOuInicializar(bus, identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                identidadeSessaoDoDispositivo.IdentidadeDispositivo).WithSync();
        
        if (result.TryGetValue(out var dispositivoAplicativo, out var avisoDispApp) &&
            avisoDispApp == AvisosDispositivoAplicativo.Ok)
        {
            // For example, a default of 1 gives the label "Transistor", enables the application
            // and stores controller type number 3 under the spraying application type. A default
            // of 2 gives "PonteH" and number 2.
            if (dispositivoAplicativo.ConfiguracaoPadrao.Valor == 1)
            {
                NomeDoAplicativo = "Transistor";
                IsAplicativoEnabled = true;
                identidadesTiposControlador =
                    [new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 3)];
            }
            else if (dispositivoAplicativo.ConfiguracaoPadrao.Valor == 2)

            {
                NomeDoAplicativo = "PonteH";
                IsAplicativoEnabled = true;
                identidadesTiposControlador =
                    [new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2)];
            }
            else
            {
                // Any other value, 0 included, disables the application and sends the user
                // straight to the application configuration screen. The code switches to the
                // stored synchronization context first, then pushes the screen.
                NomeDoAplicativo = "Selecione Tipo de Controlador";
                IsAplicativoEnabled = false;
                await ContextSwitcher.SwitchTo(synchronizationContext);
                await navigationController.PushAsync(apresentacaoConfiguracaoAplicativo).WithSync();
            }
        }
    }

    private async Task ObterNomeOperadorPulverizacao()
    {
        if (identidadeSessaoDoDispositivo == null)
        {
            return;
        }

        // Reads the session again using the device and session identities, so the operator and
        // vehicle come from the session's current command and not from the one loaded at start.
        var retornoSessaoIniciada = await bus
            .Send(new ObterSessaoDoDispositivo(identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                identidadeSessaoDoDispositivo))
            .WithSync();

        if (retornoSessaoIniciada.TryGetValue(out var sessaoDoDispositivo, out var avisosSessaoDoDispositivo) &&
            avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
        {
            // Each name is fetched only when the command references it. A failed lookup leaves the
            // previous name in place.
            if (sessaoDoDispositivo.Comando.IdentidadeOperador != null)
            {
                var consultaOperador = await bus.Send(new ObterOperador(identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                        sessaoDoDispositivo.Comando.IdentidadeOperador))
                    .WithSync();
                // The operator is accepted only when its warnings enum equals that enum's zero
                // value. The vehicle check below follows the same rule.
                if (consultaOperador.TryGetValue(out var operador, out var avisosOperador) && avisosOperador == 0)
                {
                    NomeOperador = operador.Nome;
                }
            }

            if (sessaoDoDispositivo.Comando.IdentidadeVeiculo != null)
            {
                var consultaPulverizacao = await bus
                    .Send(new ObterVeiculo(identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                        sessaoDoDispositivo.Comando.IdentidadeVeiculo))
                    .WithSync();
                if (consultaPulverizacao.TryGetValue(out var veiculo, out var avisoPulverizacao) &&
                    avisoPulverizacao == 0)
                {
                    NomePulverizacao = veiculo.Nome;
                }
            }


        }
    }

    /// <summary>
    /// Opens job management. Only when that screen returns a job does this handler write the job
    /// into the session's command and then move on to the controller options screen.
    /// </summary>
    private async void TaskBtnNavegacao()
    {
        if (identidadeSessaoDoDispositivo == null) return;

        idTrabalho = await navigationController.PushAsync(apresentacaoTelaGerenciarTrabalho, idTrabalho)
            .WithSync();

        // A null result, such as leaving job management without choosing, ends the flow here.
        // idTrabalho has already been overwritten, so the remembered job is cleared too.
        if (idTrabalho == null)
        {
            return;
        }

        // Reads the session again so the command being changed is the current one. Only its
        // IdentidadeTrabalho is replaced before the command is sent back.
        var retornoSessaoIniciada = await bus.Send(new ObterSessaoDoDispositivo(
                identidadeSessaoDoDispositivo.IdentidadeDispositivo, identidadeSessaoDoDispositivo))
            .WithSync();

        if (retornoSessaoIniciada.TryGetValue(out var sessaoDoDispositivo, out var avisosSessaoDoDispositivo) &&
            avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)

        {
            // Changes the fetched command object in place and sends the whole command with
            // AlterarComandoSessaoDoDispositivo.
            sessaoDoDispositivo.Comando.IdentidadeTrabalho = idTrabalho;
            var cmd = new AlterarComandoSessaoDoDispositivo(identidadeSessaoDoDispositivo.IdentidadeDispositivo,
                sessaoDoDispositivo.Identidade, sessaoDoDispositivo.Comando);
            var resultado = await bus.Send(cmd)
                .WithSync();

            // Nenhum means success; only then does the flow continue to the controller
            // options screen. On failure the job stays in idTrabalho but not in the session.
            if (resultado == AvisosSessaoDoDispositivo.Nenhum)
            {
                await navigationController.PushAsync(apresentacaoOpcoesControladorPulverizacao)
                    .WithSync();
            }
            else
            {
                // The failure is only written to the debug output, and the user stays on this
                // screen.
                System.Diagnostics.Debug.WriteLine("Erro alterando sessão de dispositivo");
            }
        }
    }

    private async void TaskBtnGerenciar()
    {
        // The field management screen opens whether or not a session was found.
        await navigationController.PushAsync(apresentacaoGerenciamentoCampo)
            .WithSync();
    }

    private async void TaskBtnInstalar()
    {
        // The install screen receives the spraying application identity and the controller types
        // chosen in ObterNomeDoAplicativo. Until that lookup succeeds with a default of 1 or 2,
        // this press does nothing.
        if (identidadesTiposControlador != null)
        {
            await navigationController.PushAsync(apresentacaoTelaSelecaoInstalacaoPulverizacao,
                    new Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>(
                        FabricaIdentidadeAplicativo.Pulverizacao, identidadesTiposControlador))
                .WithSync();
        }
    }

    private async void TaskBtnConfiguracao()
    { 
        if (identidadeSessaoDoDispositivo == null) return;
        // The selection screen receives a title string and returns the button that was clicked.
        var botaoClickado = await navigationController.PushAsync(apresentacaoTelaSelecaoConfiguracao,
            "Configurar Aplicativo Pulverizacao").WithSync();
        switch (botaoClickado)
        {
            // This case opens the same application configuration screen that ObterNomeDoAplicativo
            // opens for an unrecognised default. The other cases just end the handler.
            case BotaoClickado.ConfigurarTipoControlador:
                await navigationController
                    .PushAsync(apresentacaoConfiguracaoAplicativo)
                    .WithSync();

                break;
            case BotaoClickado.Cancelar:
                break;
            case BotaoClickado.ConfigurarAplicativo:
                break;
            case BotaoClickado.ConfigurarTipoMaquina:
            break;
        }

    }
}   
