/*
 * Abstract spraying configuration screen model that holds two shape maps and three observable
 * collections of polygon, line and point shape information for binding, plus two electronics
 * commands. The commands are created in the constructor over virtual methods that do nothing here,
 * so a derived class decides what obtaining and changing the electronics does. FuncaoVoltar
 * removes this screen from the navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public abstract class ModeloApresentacaoConfiguracaoPulverizacao : ModeloApresentacaoConfiguracao
{
	protected ModeloApresentacaoConfiguracaoPulverizacao(
		Bus bus,
		MessageDialog messageDialog,
		System.Threading.SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorPulverizacao modeloAplicacaoControladorPulverizacao)
		: base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos,
			modeloAplicacaoControladorPulverizacao, null, null, null)
	{
		ModeloAplicacaoControladorPulverizacao = modeloAplicacaoControladorPulverizacao;
		// The two maps start as separate instances, so replacing one property never replaces the
		// other.
		ShapeMap = new ShapeMap();
		ShapeMapKdTree = new ShapeMap();
		
		// The delegates bind virtual methods, so each command runs the most-derived override when
		// invoked, not the empty defaults below.
		ComandoObterEletronica = new SynchronizedCommand(TaskObterEletronica , SynchronizationBehavior.Reject, true);
		ComandoAlterarEletronica = new SynchronizedCommand(TaskAlterarEletronica , SynchronizationBehavior.Reject, true);
	}

	public ModeloAplicacaoControladorPulverizacao ModeloAplicacaoControladorPulverizacao { get; }
	
	public System.Windows.Input.ICommand ComandoObterEletronica { get; }
	public System.Windows.Input.ICommand ComandoAlterarEletronica { get; }

	public ShapeMap ShapeMap
	{
		get;
		set
		{
			// Static object.Equals returns true for two nulls and otherwise defers to ShapeMap's
			// own Equals. Only a map it judges different is stored and notified.
			if (Equals(field, value)) return;
			field = value;
			OnPropertyChanged(nameof(ShapeMap));
		}
	}

	public ShapeMap ShapeMapKdTree
	{
		get;
		set
		{
			if (Equals(field, value)) return;
			field = value;
			OnPropertyChanged(nameof(ShapeMapKdTree));
		}
	}

	/// <summary>
	/// Get-only, so views bind to one instance for the model's lifetime. Contents change through
	/// the collection itself, which raises its own change events.
	/// </summary>
	public ObservableCollection<InformacaoShapePoligono> ColecaoDeInformacaoShapePoligono { get; } = [];
	public ObservableCollection<InformacaoShapeLinha> ColecaoDeInformacaoShapeLinha { get; } = [];
	public ObservableCollection<InformacaoShapePonto> ColecaoDeInformacaoShapePonto { get; } = [];

	protected IdentidadeAplicativo IdentidadeAplicativo => FabricaIdentidadeAplicativo.Pulverizacao;

	public async Task FuncaoVoltar()
	{
		await NavigationController.PopAsync(this).WithSync();
	}

	/// <summary>
	/// Default no-op that completes at once. Overrides are reached through
	/// ComandoAlterarEletronica.
	/// </summary>
	protected virtual Task TaskAlterarEletronica()
	{
		return Task.CompletedTask;
		
	}

	protected virtual Task TaskObterEletronica()
	{
		return Task.CompletedTask;
	}
}
