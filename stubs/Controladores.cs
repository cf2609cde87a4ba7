// Stand-in for the spraying controllers' application model and the monitor of working devices:
// plain stand-ins built from the machine data (MaquinaSimulada), with only what the app calls.
using System.Windows.Input;
using Simulacao;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.TimeDate;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao
{
    /// <summary>The working devices of the machine data with their alarm records; the first is selected.</summary>
    public sealed class MonitorDispositivos
    {
        public MonitorDispositivos(MaquinaSimulada maquina)
        {
            MonitorDispositivosTrabalhandoPorAplicacao = new(maquina.Dados.DispositivosTrabalhando
                .Select(d => new DispositivoTrabalhando(new(Apontamentos(d.Alarmes)), new(Apontamentos(d.AlarmesResumidos))))
                .ToList());
            MonitorDispositivosTrabalhando.Selecionado =
                MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.FirstOrDefault();
        }

        public MonitorDispositivosTrabalhando MonitorDispositivosTrabalhando { get; } = new();

        public MonitorDispositivosTrabalhandoPorAplicacao MonitorDispositivosTrabalhandoPorAplicacao { get; }

        private static List<ApontamentoAlarme> Apontamentos(List<DadosApontamento> dados) =>
            dados.Select(a => new ApontamentoAlarme(new(new IdentidadeAlarme(a.Alarme), new CoarseSolribexEpochDateTime(a.DataHora))))
                .ToList();
    }

    public sealed class MonitorDispositivosTrabalhando
    {
        public DispositivoTrabalhando? Selecionado { get; set; }
    }

    public sealed record MonitorDispositivosTrabalhandoPorAplicacao(IList<DispositivoTrabalhando> DispositivosTrabalhandoPorAplicacao);

    public sealed record DispositivoTrabalhando(ColecaoApontamentoAlarme ColecaoApontamentoAlarme,
        ColecaoApontamentoAlarme ColecaoApontamentoAlarmeResumido);

    public sealed record ColecaoApontamentoAlarme(IList<ApontamentoAlarme> Alarmes);

    public sealed record ApontamentoAlarme(IdentidadeApontamentoAlarme Identidade);

    public sealed record IdentidadeApontamentoAlarme(IdentidadeAlarme IdentidadeAlarme, CoarseSolribexEpochDateTime DataHora);
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao
{
    public abstract class ModeloAplicacaoControladorPulverizacao;

    public sealed class ModeloAplicacaoControladorPulverizacaoPonteH : ModeloAplicacaoControladorPulverizacao;

    /// <summary>
    /// The controller of the machine data, when it has one. Finishing it deselects the working
    /// device; initializing it selects the first one again.
    /// </summary>
    public sealed class ModeloAplicacaoControladorPulverizacaoTransistor : ModeloAplicacaoControladorPulverizacao
    {
        public ModeloAplicacaoControladorPulverizacaoTransistor(MaquinaSimulada maquina, MonitorDispositivos monitor)
        {
            if (maquina.Dados.Controlador is { } dados)
            {
                Identidade = new IdentidadeControlador(new IdentidadeDispositivo(dados.Dispositivo));
                Controlador = new Controlador
                {
                    LarguraDoTrabalho = new(dados.LarguraDoTrabalho),
                    MetreGpsAteOSensorX = new(dados.GpsAteOSensorX),
                    MetreGpsAteOSensorY = new(dados.GpsAteOSensorY)
                };
                Indicadores = new Indicadores(new(dados.DistanciaPercorrida), dados.TempoTrabalhado, dados.TempoParado,
                    dados.TempoTranslado);
            }

            var trabalhando = monitor.MonitorDispositivosTrabalhando;
            ComandoFinalizar = new SynchronizedCommand(() => trabalhando.Selecionado = null);
            ComandoInicializar = new SynchronizedCommand(() => trabalhando.Selecionado =
                monitor.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.FirstOrDefault());
        }

        public IdentidadeControlador? Identidade { get; }
        public Controlador? Controlador { get; }
        public Indicadores? Indicadores { get; }
        public ICommand ComandoFinalizar { get; }
        public ICommand ComandoInicializar { get; }
    }

    public sealed record IdentidadeControlador(IdentidadeDispositivo IdentidadeDispositivo);

    public sealed class Controlador
    {
        public Metre LarguraDoTrabalho { get; set; }
        public Metre MetreGpsAteOSensorX { get; set; }
        public Metre MetreGpsAteOSensorY { get; set; }
    }

    public sealed record Indicadores(Metre DistanciaPercorrida, TimeSpan TempoTrabalhado, TimeSpan TempoParado,
        TimeSpan TempoTranslado);
}

namespace Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Utils
{
    public static class ExtensoesLista
    {
        public static void AddRange<T>(this IList<T> lista, IEnumerable<T> itens)
        {
            foreach (var item in itens)
                lista.Add(item);
        }
    }
}
