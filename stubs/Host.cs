// Stand-in for the terminal's host program: its contract for starting an app, its app bases
// (ModeloApresentacaoAplicativo, ModeloApresentacaoConfiguracao), its other screens (jobs, fields,
// configuration selection, spraying app configuration, installation, header) as plain screens the
// user answers from the console, and its container builders.
using Microsoft.Extensions.DependencyInjection;
using Simulacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Comandos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarCampo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos
{
    /// <summary>The host's contract for starting an app.</summary>
    public interface AplicativoPulverizacao
    {
        Task Iniciar(CancellationToken cancellationToken);
    }

    /// <summary>The header's clock, set to the terminal's time each second once started.</summary>
    public sealed class InformacaoHeader
    {
        private Timer? relogio;

        public DateTime Horario { get; private set; }

        public void StartHorario()
        {
            Horario = DateTime.Now;
            relogio ??= new Timer(_ => Horario = DateTime.Now, null, 1000, 1000);
        }

        public override string ToString() => Horario.ToString("HH:mm:ss");
    }

    public sealed class ModeloApresentacaoTelaSelecaoInstalacaoPulverizacao
        : PresentationModelBase<Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>
    {
        public IdentidadeAplicativo Aplicativo { get; private set; }
        public IdentidadeTipoControlador[] TiposControlador { get; private set; } = [];

        public Task Voltar() => Finish(Void.Value);

        protected override Task OnRunStarting(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]> input)
        {
            (Aplicativo, TiposControlador) = input;
            return Task.CompletedTask;
        }
    }

    public sealed class ModeloApresentacaoTelaSelecaoConfiguracao : PresentationModelBase<string, BotaoClickado>
    {
        public string Titulo { get; private set; } = "";

        public Task Clicar(BotaoClickado botao) => Finish(botao);

        protected override Task OnRunStarting(string input)
        {
            Titulo = input;
            return Task.CompletedTask;
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Comandos
{
    public enum BotaoClickado { Cancelar, ConfigurarAplicativo, ConfigurarTipoMaquina, ConfigurarTipoControlador }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho
{
    /// <summary>Shows the machine's jobs; a pick returns that job, leaving returns null.</summary>
    public sealed class ModeloApresentacaoGerenciamentoTrabalho(MaquinaSimulada maquina)
        : PresentationModelBase<IdentidadeTrabalho, IdentidadeTrabalho>
    {
        public IEnumerable<string> Trabalhos => maquina.Dados.Trabalhos.Select(t => $"{t.Identidade} {t.Nome}");
        public IdentidadeTrabalho? TrabalhoAtual { get; private set; }

        public Task Escolher(int identidade) => Finish(new IdentidadeTrabalho(identidade));
        public Task Voltar() => Finish(null);

        protected override Task OnRunStarting(IdentidadeTrabalho input)
        {
            TrabalhoAtual = input;
            return Task.CompletedTask;
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarCampo
{
    public sealed class ModeloApresentacaoGerenciamentoCampo(MaquinaSimulada maquina) : PresentationModelBase<Void, Void>
    {
        public IEnumerable<string> Campos => maquina.Dados.Campos.Select(c => $"{c.Identidade} {c.Nome}");

        public Task Voltar() => Finish(Void.Value);

        protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo
{
    /// <summary>The pick of a controller type becomes the device's spraying record's ConfiguracaoPadrao.</summary>
    public sealed class ModeloApresentacaoConfiguracaoAplicativoPulverizacao(MaquinaSimulada maquina)
        : PresentationModelBase<Void, Void>
    {
        public Task Escolher(TipoAplicacaoPulverizacao tipo)
        {
            maquina.GravarConfiguracaoPadrao(new IdentidadeConfiguracaoAplicativo(FabricaIdentidadeAplicativo.Pulverizacao, (ushort)tipo));
            return Finish(Void.Value);
        }

        protected override Task OnRunStarting(Void input) => Task.CompletedTask;
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.Aplicativos
{
    /// <summary>
    /// An app with two configuration screens: reads the device session on start and opens
    /// configuration screen 1 (fabrica0) or 2 (fabrica1) with it.
    /// </summary>
    public abstract class ModeloApresentacaoAplicativo<TConfig0, TConfig1>(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        Factory<PresenterBase<TConfig0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<TConfig1, SessaoDoDispositivo, Void>> fabrica1) : PresentationModelBase<Void, Void>
        where TConfig0 : ModeloApresentacaoConfiguracao
        where TConfig1 : ModeloApresentacaoConfiguracao
    {
        public abstract IdentidadeAplicativo IdentidadeAplicativo { get; }

        public SessaoDoDispositivo? SessaoDoDispositivo { get; private set; }

        protected Bus Bus => bus;

        protected MessageDialog MessageDialog => messageDialog;

        protected override async Task OnRunStarting(Void input)
        {
            if ((await bus.Send(new ObterSessaoDoDispositivo())).TryGetValue(out var sessao, out _))
                SessaoDoDispositivo = sessao;
        }

        protected void VoltarComBackButtonPress() => navigationController.PopAsync(this);

        /// <summary>Opens configuration screen numero, counted from 1; aguardar waits until it closes.</summary>
        protected Task InicializarConfiguracao(int numero, bool aguardar)
        {
            var tela = numero switch
            {
                1 => navigationController.PushAsync(fabrica0.Create(), SessaoDoDispositivo),
                2 => navigationController.PushAsync(fabrica1.Create(), SessaoDoDispositivo),
                _ => Task.FromResult(Void.Value)
            };
            return aguardar ? tela : Task.CompletedTask;
        }
    }
}

namespace Solribex.Presentation.View.UseCase
{
    /// <summary>A configuration screen of an app; it opens with the device session.</summary>
    public abstract class ModeloApresentacaoConfiguracao(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        ModeloAplicacaoControladorPulverizacao modeloAplicacaoControlador,
        object? opcao0,
        object? opcao1,
        object? opcao2) : PresentationModelBase<SessaoDoDispositivo, Void>
    {
        public SessaoDoDispositivo? SessaoDoDispositivo { get; private set; }

        protected NavigationController NavigationController => navigationController;

        protected abstract IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo { get; }

        protected override Task OnRunStarting(SessaoDoDispositivo input)
        {
            SessaoDoDispositivo = input;
            return Task.CompletedTask;
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.DependencyInjection
{
    /// <summary>The host's framework, machine and screens.</summary>
    public sealed class ModeloApresentacaoContainerRegistration : ContainerBuilder
    {
        public override void Register(IServiceCollection servicos)
        {
            servicos.AddSingleton<MaquinaSimulada>();
            servicos.AddSingleton<Bus>();
            servicos.AddSingleton<MessageDialog>();
            servicos.AddSingleton<NavigationController>();
            servicos.AddSingleton<ContextoTerminal>();
            servicos.AddSingleton<SynchronizationContext>(s => s.GetRequiredService<ContextoTerminal>());
            servicos.AddSingleton<SerialPortFactory>();
            servicos.AddSingleton<InformacaoHeader>();
            servicos.AddTransient(typeof(Factory<>));
            servicos.AddTransient(typeof(PresenterBase<,,>));
            servicos.AddSingleton<ModeloApresentacaoGerenciamentoTrabalho>();
            servicos.AddSingleton<ModeloApresentacaoGerenciamentoCampo>();
            servicos.AddSingleton<ModeloApresentacaoTelaSelecaoConfiguracao>();
            servicos.AddSingleton<ModeloApresentacaoTelaSelecaoInstalacaoPulverizacao>();
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.DependencyInversion
{
    /// <summary>The host's app configuration screens.</summary>
    public sealed class ModeloApresentacaoAplicativosContainerRegistration : ContainerBuilder
    {
        public override void Register(IServiceCollection servicos) =>
            servicos.AddSingleton<ModeloApresentacaoConfiguracaoAplicativoPulverizacao>();
    }
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.DependencyInversion
{
    /// <summary>The spraying controllers' application model.</summary>
    public sealed class ControladorModeloAplicacaoPulverizacao : ContainerBuilder
    {
        public override void Register(IServiceCollection servicos)
        {
            servicos.AddSingleton<ModeloAplicacaoControladorPulverizacaoTransistor>();
            servicos.AddSingleton<ModeloAplicacaoControladorPulverizacaoPonteH>();
        }
    }
}
