/*
 * Starts the spraying application by pushing its initial-screen presenter onto the navigation
 * stack; the presenter is built once, at construction.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao;

public class AplicativoPulverizacaoStartup : AplicativoPulverizacao
{
    private readonly NavigationController navigationController;

    private readonly PresenterBase<ModeloApresentacaoTelaInicialPulverizacao, Void, Void>
        apresentacaoTelaInicialPulverizacao;

    public AplicativoPulverizacaoStartup(
        NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoTelaInicialPulverizacao, Void, Void>>
            fabricaApresentacaoTelaInicialPulverizacao
    )
    {
        this.navigationController = navigationController;

        // Built eagerly here, so every call to Iniciar pushes this same presenter instance.
        apresentacaoTelaInicialPulverizacao = fabricaApresentacaoTelaInicialPulverizacao.Create();
    }


    public Task Iniciar(CancellationToken cancellationToken)
    {
        // Returns the push task directly, so awaiting Iniciar waits for the navigation itself.
        return navigationController.PushAsync(apresentacaoTelaInicialPulverizacao);
    }
}
