/*
 * Abstract spraying configuration screen model that holds four editable values, each raising a
 * change notification, and exposes one command whose work each subclass supplies. The controller
 * is handed to the shared base and is also kept here under its spraying-specific type. The command
 * calls the abstract TarefaExibirConfiguracaoPulverizacao, so what happens on invocation comes
 * entirely from the derived class.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public abstract class ConfiguracaoPulverizacao : ModeloApresentacaoConfiguracao
{
	protected ConfiguracaoPulverizacao(Bus bus,
		MessageDialog messageDialog, SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorPulverizacao modeloAplicacaoControladorPulverizacao) : base(bus, messageDialog,
		synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorPulverizacao, null,
		null, null)
	{
		ModeloAplicacaoControladorPulverizacao = modeloAplicacaoControladorPulverizacao;

		// The delegate targets an abstract method, so every invocation dispatches to the subclass
		// override, even though the command is built in this base constructor.
		ExibirConfiguracaoPulverizacao =
			new SynchronizedCommand(TarefaExibirConfiguracaoPulverizacao, SynchronizationBehavior.Reject, true);
	}

	public ModeloAplicacaoControladorPulverizacao ModeloAplicacaoControladorPulverizacao { get; }

	public float TempoAcionamentoSecaoSegundos
	{
		get;
		set
		{
			// Floats are compared exactly, so an equal value is ignored with no notification. NaN
			// never equals itself, so assigning NaN raises PropertyChanged every time.
			if (field == value) return;
			field = value;
			OnPropertyChanged(nameof(TempoAcionamentoSecaoSegundos));
		}
	}

	public double DistanciaSobreAplicacaoCentimetros
	{
		get;
		set
		{
			if (field == value) return;
			field = value;
			OnPropertyChanged(nameof(DistanciaSobreAplicacaoCentimetros));
		}
	}

	public float DoseTeorica
	{
		get;
		set
		{
			if (field == value) return;
			field = value;
			OnPropertyChanged(nameof(DoseTeorica));
		}
	}

	public float CapacidadeDoTanque
	{
		get;
		set
		{
			if (field == value) return;
			field = value;
			OnPropertyChanged(nameof(CapacidadeDoTanque));
		}
	}


	public System.Windows.Input.ICommand ExibirConfiguracaoPulverizacao { get; }

	/// <summary>
	/// Fixed to the spraying identity from the factory and not overridable at this level.
	/// </summary>
	protected IdentidadeAplicativo IdentidadeAplicativo => FabricaIdentidadeAplicativo.Pulverizacao;

	protected override Task OnRunStarting(SessaoDoDispositivo input)
	{
		return base.OnRunStarting(input);
	}

	protected abstract Task TarefaExibirConfiguracaoPulverizacao();
}
