// Stand-in for the machine's message and data types (identities, sessions, operators, vehicles,
// jobs, device-app records, alarms, the electronics' modules, units and map shapes) and for the
// spraying device-app repository. Only the members the spraying app calls; the answers come from
// MaquinaSimulada.
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.Aplicativos;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloIhm.Microcontrolador.Dados;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle.Dados;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Microcontrolador.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Dominio.Mensagens.ModuloValores;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados
{
    public sealed record IdentidadeDispositivo(int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados
{
    public sealed record IdentidadeOperador(int Valor);

    public sealed record Operador(IdentidadeOperador Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores
{
    public enum AvisosOperador { Nenhum, NaoEncontrado }

    public sealed record ObterOperador(IdentidadeDispositivo Solicitante, IdentidadeOperador Identidade)
        : Mensagem<Resultado<Operador, AvisosOperador>>;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados
{
    public sealed record IdentidadeVeiculo(int Valor);

    public sealed record Veiculo(IdentidadeVeiculo Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos
{
    public enum AvisosVeiculo { Nenhum, NaoEncontrado }

    public sealed record ObterVeiculo(IdentidadeDispositivo Solicitante, IdentidadeVeiculo Identidade)
        : Mensagem<Resultado<Veiculo, AvisosVeiculo>>;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados
{
    public sealed record IdentidadeTrabalho(int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados
{
    public sealed record IdentidadeSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo, int Valor);

    public sealed record ComandoSessaoDoDispositivo
    {
        public IdentidadeOperador? IdentidadeOperador { get; set; }
        public IdentidadeVeiculo? IdentidadeVeiculo { get; set; }
        public IdentidadeTrabalho? IdentidadeTrabalho { get; set; }
    }

    public sealed record SessaoDoDispositivo(IdentidadeSessaoDoDispositivo Identidade, ComandoSessaoDoDispositivo Comando);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo
{
    public enum AvisosSessaoDoDispositivo { Nenhum, SessaoNaoEncontrada, TrabalhoNaoEncontrado, PortaNaoEncontrada, RedeDesconectada }

    public sealed record ObterSessaoDoDispositivo(IdentidadeDispositivo? Solicitante = null,
        IdentidadeSessaoDoDispositivo? Identidade = null)
        : Mensagem<Resultado<SessaoDoDispositivo, AvisosSessaoDoDispositivo>>;

    public sealed record AlterarComandoSessaoDoDispositivo(IdentidadeDispositivo Solicitante,
        IdentidadeSessaoDoDispositivo Identidade, ComandoSessaoDoDispositivo Comando)
        : Mensagem<AvisosSessaoDoDispositivo>;

    public sealed record ConectarRedeEletronica(IdentidadeDispositivo Solicitante, RedeDispositivo Rede,
        string Porta, uint Baudrate, bool Ativar) : Mensagem<AvisosSessaoDoDispositivo>;

    public sealed record DesconectarRedeEletronica(IdentidadeDispositivo Solicitante, RedeDispositivo Rede)
        : Mensagem<AvisosSessaoDoDispositivo>;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados
{
    public sealed record IdentidadeAplicativo(int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados
{
    public sealed record IdentidadeConfiguracaoAplicativo(IdentidadeAplicativo IdentidadeAplicativo, ushort Valor);
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos
{
    public static class FabricaIdentidadeAplicativo
    {
        public static IdentidadeAplicativo Pulverizacao { get; } = new(1);
    }

    public enum TipoAplicacaoPulverizacao : ushort { Transistor = 1, PonteH = 2 }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo
{
    public sealed record DispositivoAplicativo<TParametros>
    {
        public IdentidadeConfiguracaoAplicativo ConfiguracaoPadrao { get; init; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo
{
    public enum AvisosDispositivoAplicativo { Ok, DispositivoNaoCadastrado }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.Aplicativos
{
    public sealed class ParametrosAplicativoPulverizacao;
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.DispositivoAplicativos
{
    public static class RepositorioDispositivoAplicativoPulverizacao
    {
        /// <summary>The device's spraying record, created with no controller type when it has none.</summary>
        public static Task<Resultado<DispositivoAplicativo<ParametrosAplicativoPulverizacao>, AvisosDispositivoAplicativo>>
            ObterOuInicializar(Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo dispositivo,
                CancellationToken cancellationToken = default) =>
            bus.Send(new ObterOuInicializarDispositivoAplicativo(solicitante, dispositivo));
    }

    public sealed record ObterOuInicializarDispositivoAplicativo(IdentidadeDispositivo Solicitante, IdentidadeDispositivo Dispositivo)
        : Mensagem<Resultado<DispositivoAplicativo<ParametrosAplicativoPulverizacao>, AvisosDispositivoAplicativo>>;
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.TiposAplicacao
{
    public sealed record IdentidadeTipoAplicacao(int Valor);
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao
{
    public static class FabricaIdentidadeTipoAplicacao
    {
        public static IdentidadeTipoAplicacao Veiculo { get; } = new(1);
        public static IdentidadeTipoAplicacao Pulverizacao { get; } = new(2);
    }
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados
{
    public sealed record IdentidadeTipoControlador(IdentidadeTipoAplicacao TipoAplicacao, int Valor);
}

namespace Solribex.Dominio.Mensagens.ModuloValores
{
    public sealed record TraducoesNome(string NomePortugues, string NomeEspanhol, string NomeIngles);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados
{
    public sealed record IdentidadeAlarme(int Valor);

    public sealed record Alarme(IdentidadeAlarme Identidade, TraducoesNome TraducoesNome);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.Alarmes
{
    public enum AvisosAlarme { Nenhum }

    /// <summary>The alarm definitions from position Inicio on, Quantidade at most.</summary>
    public sealed record ObterTodosAlarmesTipoAplicacao(IdentidadeDispositivo Solicitante,
        IdentidadeTipoAplicacao TipoAplicacao, int Inicio, int Quantidade)
        : Mensagem<Resultado<Pagina<Alarme>, AvisosAlarme>>;
}

namespace Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloIhm.Microcontrolador.Dados
{
    public sealed record RedeDispositivo(RedeDispositivo.Tipo Valor)
    {
        public enum Tipo { Usb }
    }
}

namespace Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Microcontrolador.Dados
{
    public sealed record IdentidadeMicrocontrolador(int Valor);
}

namespace Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle.Dados
{
    public sealed record IdentidadeTrcControle(IdentidadeTrcControle.Tipo Valor)
    {
        public enum Tipo { NaoConfigurado, Controlador35 }
    }

    public sealed class ConfiguracaoTrcControle
    {
        public IdentidadeTrcControle Identidade { get; set; }
    }

    public sealed record TrcControle(IdentidadeTrcControle IdentidadeTrcControle,
        IdentidadeMicrocontrolador IdentidadeMicrocontrolador, ConfiguracaoTrcControle Configuracao);
}

namespace Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle
{
    public enum AvisosTrcControle { Nenhum, RedeDesconectada, NaoEncontrado }

    public sealed record ObterTodasTrcControle(IdentidadeDispositivo Solicitante)
        : Mensagem<Resultado<IReadOnlyList<TrcControle>, AvisosTrcControle>>;

    public sealed record ConfigurarTrcControle(IdentidadeDispositivo Solicitante,
        IdentidadeMicrocontrolador IdentidadeMicrocontrolador, ConfiguracaoTrcControle Configuracao)
        : Mensagem<AvisosTrcControle>;
}

namespace Solribex.Mathematics.Model.TimeDate
{
    public readonly record struct CoarseSolribexEpochDateTime(DateTime Valor)
    {
        public int Day => Valor.Day;
        public int Month => Valor.Month;
        public Ano Year => new(Valor.Year);
        public int Hour => Valor.Hour;
        public int Minute => Valor.Minute;

        public readonly record struct Ano(int Value);
    }
}

namespace Solribex.Mathematics.Model.Dimensions
{
    public readonly record struct Percent(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.Length
{
    public readonly record struct Metre(double Value);
}

namespace Solribex.Mathematics.Model.GeoMapping
{
    public sealed class ShapeMap;
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Trabalhos.Dados
{
    public sealed class InformacaoShapePoligono;

    public sealed class InformacaoShapeLinha;

    public sealed class InformacaoShapePonto;
}
