/*
 * Transistor variant of the spraying configuration model: it takes the Transistor controller,
 * forwards it to the base, and exposes a configuration identity that pairs the spraying
 * application with the Transistor spraying type. Everything else comes from the base.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public class ModeloApresentacaoConfiguracaoPulverizacaoTransistor : ModeloApresentacaoConfiguracaoPulverizacao
{
	public ModeloApresentacaoConfiguracaoPulverizacaoTransistor(
		Bus bus,
		MessageDialog messageDialog,
		System.Threading.SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorPulverizacaoTransistor modeloAplicacaoControladorPulverizacaoTransistor)
		: base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos,
			modeloAplicacaoControladorPulverizacaoTransistor)
	{
		// This references the same instance the base stores as
		// ModeloAplicacaoControladorPulverizacao, typed narrowly so callers reach Transistor
		// members without a cast.
		ModeloAplicacaoControladorPulverizacaoTransistor = modeloAplicacaoControladorPulverizacaoTransistor;
	}

	public ModeloAplicacaoControladorPulverizacaoTransistor ModeloAplicacaoControladorPulverizacaoTransistor { get; }

	/// <summary>
	/// Each read creates a fresh identity from the spraying IdentidadeAplicativo and
	/// TipoAplicacaoPulverizacao.Transistor, cast to ushort.
	/// </summary>
	protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo => new(IdentidadeAplicativo,
		(ushort)TipoAplicacaoPulverizacao.Transistor);
}
