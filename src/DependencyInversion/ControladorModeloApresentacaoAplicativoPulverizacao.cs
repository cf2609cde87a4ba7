/*
 * Builds the dependency container for the spraying application's presentation model by combining
 * three existing registration builders with a local set of registrations. The constructor passes a
 * lazily yielded sequence of builders to the base class. The last builder in that sequence wraps
 * the local registrations. These register the configuration view models, serial port communication
 * and device monitor as singletons, and the initial screen and startup as transients.
 */
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion
{
    using Solribex.Infraestrutura.Dependency;
    using Solribex.Maquina.Apresentacao.ModeloApresentacao.DependencyInjection;
    using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.DependencyInversion;
    using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.DependencyInversion;
    using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.InicializacaoDados;
    using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;
    using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;
    using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
    using System.Collections.Generic;
    public sealed class ControladorModeloApresentacaoAplicativoPulverizacao : ImmutableContainerBuilder
    {
        public ControladorModeloApresentacaoAplicativoPulverizacao() : base(GetBuilders())
        {
        }

        /// <summary>
        /// Iterator method: each builder is constructed only when the base enumerates the sequence,
        /// and in the order yielded.
        /// </summary>
        private static IEnumerable<ContainerBuilder> GetBuilders()
        {
            yield return new ModeloApresentacaoContainerRegistration();

            yield return new ModeloApresentacaoAplicativosContainerRegistration();

            yield return new ControladorModeloAplicacaoPulverizacao();

            // Wraps this assembly's own registrations in a builder so they join the sequence
            // alongside the shared registrations above.
            yield return new ImmutableContainerBuilder(GetRegistrations());
        }

        private static IEnumerable<ContainerRegistration> GetRegistrations()
        {
            // Configuration view models, serial port communication and the device monitor are
            // singletons, so every resolution shares one instance.
            yield return CreateSingleton<ModeloApresentacaoOpcoesControladorPulverizacao>();
            yield return CreateSingleton<ComunicacaoPortaSerial>();
            yield return CreateSingleton<MonitorDispositivos>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoOpcaoPonteH>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoTransistor>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoRelatorioTransistor>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracoesDoFluxometro>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoPulverizacaoPonteH>();
            yield return CreateSingleton<ModeloApresentacaoConfiguracaoPulverizacaoTransistor>();
            // The initial screen and startup are transient, so each resolution gets a new
            // instance.
            yield return CreateTransient<ModeloApresentacaoTelaInicialPulverizacao>();
            yield return CreateTransient<AplicativoPulverizacaoStartup>();
        }
    }
}
