/*
 * Default implementation that holds the port name given to its constructor, fixed for the object's
 * lifetime.
 */
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.DependencyInversion
{
    public sealed class ConfiguracaoTemporariaDefault : ConfiguracaoTemporaria
    {
        public ConfiguracaoTemporariaDefault(string porta)
        {
            this.NomePorta = porta;
        }

        public string NomePorta { get; }
    }
}
