/*
 * Builds a display record for one alarm occurrence, holding its identity, a type label, the raw
 * timestamp and the date and time already rendered as text. The label is either given directly or
 * picked from a set of translations according to the current culture.
 */
using System.Globalization;
using Solribex.Dominio.Mensagens.ModuloValores;
using Solribex.Mathematics.Model.TimeDate;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao
{
    public class BibliotecaAlarme
    {
        public BibliotecaAlarme(IdentidadeAlarme identidade, string nomePortugues, CoarseSolribexEpochDateTime dataHora)
        {
            IdentidadeAlarme = identidade;
            TipoAlarme = nomePortugues;
            DataOcorrencia = dataHora;
            // The text is built once here from unpadded parts joined by spaced slashes, so day 7
            // and month 3 give "7 / 3 / " followed by the year; later setting DataOcorrencia does
            // not refresh it.
            Data = DataOcorrencia.Day.ToString() + " / " + DataOcorrencia.Month.ToString() + " / " + DataOcorrencia.Year.Value.ToString();
            // Minutes are not zero-padded and seconds are left out, so hour 9 and minute 5 give "9
            // : 5".
            Hora = DataOcorrencia.Hour.ToString() + " : " + DataOcorrencia.Minute.ToString();
        }

        public BibliotecaAlarme(IdentidadeAlarme identidade, TraducoesNome traducoesNome, CoarseSolribexEpochDateTime dataHora)
        {
            IdentidadeAlarme = identidade;
            TipoAlarme = CarregarCulture(traducoesNome);
            DataOcorrencia = dataHora;
            Data = DataOcorrencia.Day.ToString() + " / " + DataOcorrencia.Month.ToString() + " / " + DataOcorrencia.Year.Value.ToString();
            Hora = DataOcorrencia.Hour.ToString() + " : " + DataOcorrencia.Minute.ToString();
        }

        public IdentidadeAlarme IdentidadeAlarme { get; set; }
        public string TipoAlarme { get; set; }
        public CoarseSolribexEpochDateTime DataOcorrencia { get; set; }
        public string Data { get; set; }
        public string Hora { get; set; }

        /// <summary>
        /// Compares the exact culture name, so only "pt-BR" and "es-AR" select Portuguese or
        /// Spanish; every other culture, including other Portuguese or Spanish regions, gets the
        /// English name.
        /// </summary>
        private string CarregarCulture(TraducoesNome traducoesNome)
        {
            if(CultureInfo.CurrentCulture.Name == "pt-BR")
            {
                return traducoesNome.NomePortugues.ToString();
            }
            else if(CultureInfo.CurrentCulture.Name == "es-AR")
            {
                return traducoesNome.NomeEspanhol.ToString();
            }
            return traducoesNome.NomeIngles.ToString();
        }
    }
}
