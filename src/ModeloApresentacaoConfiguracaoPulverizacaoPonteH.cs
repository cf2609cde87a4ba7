/*
 * PonteH variant of the spraying configuration model: it takes the PonteH controller, passes it to
 * the base, and exposes a configuration identity that pairs the spraying application with the
 * PonteH spraying type. It adds no commands or behaviour of its own.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public class ModeloApresentacaoConfiguracaoPulverizacaoPonteH : ModeloApresentacaoConfiguracaoPulverizacao
{
	public ModeloApresentacaoConfiguracaoPulverizacaoPonteH(
		Bus bus,
		MessageDialog messageDialog,
		System.Threading.SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH)
		: base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos,
			modeloAplicacaoControladorPulverizacaoPonteH)
	{
		// This is the same object as the base ModeloAplicacaoControladorPulverizacao, kept here
		// with its narrower type so callers need no cast.
		ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
	}

	public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

	/// <summary>
	/// Builds a new identity on each read from the spraying IdentidadeAplicativo and the PonteH
	/// member of TipoAplicacaoPulverizacao, cast to ushort.
	/// </summary>
	protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo => new(IdentidadeAplicativo,
		(ushort)TipoAplicacaoPulverizacao.PonteH);
}
