/*
 * Spraying options screen model that hands two presenter factories to its generic base, one for
 * the Transistor configuration model and one for the PonteH model, and adds a back command. The
 * navigation controller is passed to the base and is also kept in a field so the back command can
 * pop this screen.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public class
	ModeloApresentacaoOpcoesControladorPulverizacao : AplicativoPulverizacao<ModeloApresentacaoConfiguracaoPulverizacaoTransistor,
	ModeloApresentacaoConfiguracaoPulverizacaoPonteH>
{
	private readonly NavigationController navigationController;

	public ModeloApresentacaoOpcoesControladorPulverizacao(Bus bus, MessageDialog messageDialog,
		NavigationController navigationController,
		System.Threading.SynchronizationContext synchronizationContext,
		Factory<PresenterBase<ModeloApresentacaoConfiguracaoPulverizacaoTransistor, SessaoDoDispositivo, Void>> fabrica0,
		Factory<PresenterBase<ModeloApresentacaoConfiguracaoPulverizacaoPonteH, SessaoDoDispositivo, Void>> fabrica1) : base(bus,
		messageDialog, navigationController, synchronizationContext, fabrica0, fabrica1)
	{
		this.navigationController = navigationController;
		BtnVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.Reject, true);
	}

	/// <summary>
	/// Settable, unlike the other commands, so a bound view is notified when the command is
	/// replaced. A value that Equals the current one is ignored.
	/// </summary>
	public ICommand BtnVoltar
	{
		get;
		set
		{
			if (Equals(field, value)) return;
			field = value;
			OnPropertyChanged(nameof(BtnVoltar));
		}
	}

	/// <summary>
	/// Pass-through to the base start-up, with no extra work here.
	/// </summary>
	protected override Task OnRunStarting(Void input)
	{
		return base.OnRunStarting(input);
	}

	/// <summary>
	/// Removes this model from the navigation stack and awaits the pop through WithSync.
	/// </summary>
	private async Task TaskBtnVoltar()
	{
		await navigationController.PopAsync(this).WithSync();
	}
}
