/*
 * Contract exposing a read-only port name for temporary configuration.
 */
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion
{
    public interface ConfiguracaoTemporaria
    {
        string NomePorta { get; }
    }
}
