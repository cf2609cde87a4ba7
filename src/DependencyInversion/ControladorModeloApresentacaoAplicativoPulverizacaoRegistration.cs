/*
 * Builds an immutable dependency container for the spraying presentation layer by handing a lazily
 * generated sequence of registrations to the base builder. All registrations are singletons except
 * the initial screen model, which is transient.
 */
using System.Collections.Generic;
using Solribex.Infraestrutura.Dependency;
using static Solribex.Infraestrutura.Dependency.ImmutableContainerBuilder;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.InicializacaoDados;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloPonteH;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.ModuloTransistor.Configuracao;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion;

public sealed class ControladorModeloApresentacaoAplicativoPulverizacaoRegistration : ImmutableContainerBuilder
{
    /// <summary>
    /// GetRegistrations is an iterator, so each registration is created only when the base class
    /// enumerates the sequence.
    /// </summary>
    public ControladorModeloApresentacaoAplicativoPulverizacaoRegistration() : base(GetRegistrations())
    {
    }

    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        yield return CreateSingleton<ModeloApresentacaoOpcoesControladorPulverizacao>();

        // As a singleton, one serial port communication instance is shared by every consumer
        // resolved from this container.
        yield return CreateSingleton<ComunicacaoPortaSerial>();

        yield return CreateSingleton<MonitorDispositivos>();

        yield return CreateSingleton<ModeloApresentacaoConfiguracaoOpcaoPonteH>();
        yield return CreateSingleton<ModeloApresentacaoConfiguracaoTransistor>();
        

        //Configuracao Pulverizacao
        // Each spraying variant is its own singleton, so switching variants reuses the earlier
        // instance and its state.
        yield return CreateSingleton<ModeloApresentacaoConfiguracaoPulverizacaoPonteH>();
        yield return CreateSingleton<ModeloApresentacaoConfiguracaoPulverizacaoTransistor>();

        
        // Transient, so each resolution yields a fresh initial-screen model, unlike the shared
        // singletons above.
        yield return CreateTransient<ModeloApresentacaoTelaInicialPulverizacao>();
    }
}
