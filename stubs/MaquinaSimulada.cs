// Stand-in for the machine's stored data and the spraying electronics on the serial line: one
// in-memory machine, loaded from a JSON file (stubs/maquina.json), that answers the bus's messages.
using System.Text.Json;
using System.Text.Json.Serialization;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloPulverizacao.DispositivoAplicativos;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Dominio.Mensagens.ModuloValores;

namespace Simulacao;

public sealed record Registro(int Identidade, string Nome);

public sealed class DadosSessao
{
    public int Identidade { get; set; }
    public int Dispositivo { get; set; }
    public int? Operador { get; set; }
    public int? Veiculo { get; set; }
    public int? Trabalho { get; set; }
}

/// <summary>A registered device; ConfiguracaoPulverizacao is its spraying record's controller type.</summary>
public sealed class DadosDispositivo
{
    public int Identidade { get; set; }
    public ushort? ConfiguracaoPulverizacao { get; set; }
}

public sealed record DadosAlarme(int Identidade, string Portugues, string Espanhol, string Ingles);

public sealed record DadosApontamento(int Alarme, DateTime DataHora);

public sealed record DadosDispositivoTrabalhando(List<DadosApontamento> Alarmes, List<DadosApontamento> AlarmesResumidos);

public sealed record DadosControlador(int Dispositivo, double LarguraDoTrabalho, double GpsAteOSensorX,
    double GpsAteOSensorY, double DistanciaPercorrida, TimeSpan TempoTrabalhado, TimeSpan TempoParado,
    TimeSpan TempoTranslado);

public sealed class DadosModulo
{
    public int Microcontrolador { get; set; }
    public IdentidadeTrcControle.Tipo Tipo { get; set; }
}

public sealed record DadosPorta(string Nome, List<DadosModulo> Modulos);

public sealed class DadosMaquina
{
    public DadosSessao Sessao { get; set; } = new();
    public List<DadosDispositivo> Dispositivos { get; set; } = [];
    public List<Registro> Operadores { get; set; } = [];
    public List<Registro> Veiculos { get; set; } = [];
    public List<Registro> Trabalhos { get; set; } = [];
    public List<Registro> Campos { get; set; } = [];
    public List<DadosAlarme> Alarmes { get; set; } = [];
    public List<DadosDispositivoTrabalhando> DispositivosTrabalhando { get; set; } = [];
    public DadosControlador? Controlador { get; set; }
    public List<DadosPorta> PortasSeriais { get; set; } = [];
}

public sealed class MaquinaSimulada
{
    private static readonly JsonSerializerOptions Opcoes = new() { Converters = { new JsonStringEnumConverter() } };

    private DadosPorta? portaConectada;

    public DadosMaquina Dados { get; private set; } = new();

    public void Carregar(string caminho) =>
        Dados = JsonSerializer.Deserialize<DadosMaquina>(File.ReadAllText(caminho), Opcoes)!;

    /// <summary>Stores the controller type of the session's device record.</summary>
    public void GravarConfiguracaoPadrao(IdentidadeConfiguracaoAplicativo configuracao)
    {
        var dispositivo = Dados.Dispositivos.Find(d => d.Identidade == Dados.Sessao.Dispositivo);
        if (dispositivo != null) dispositivo.ConfiguracaoPulverizacao = configuracao.Valor;
    }

    internal object Responder(object mensagem) => mensagem switch
    {
        ObterSessaoDoDispositivo m => Achar(m.Identidade == null || m.Identidade == IdentidadeSessao() ? Sessao() : null,
            AvisosSessaoDoDispositivo.Nenhum, AvisosSessaoDoDispositivo.SessaoNaoEncontrada),
        AlterarComandoSessaoDoDispositivo m => AlterarComando(m),
        ObterOperador m => Achar(Buscar(Dados.Operadores, m.Identidade.Valor) is { } o ? new Operador(m.Identidade, o.Nome) : null,
            AvisosOperador.Nenhum, AvisosOperador.NaoEncontrado),
        ObterVeiculo m => Achar(Buscar(Dados.Veiculos, m.Identidade.Valor) is { } v ? new Veiculo(m.Identidade, v.Nome) : null,
            AvisosVeiculo.Nenhum, AvisosVeiculo.NaoEncontrado),
        ObterOuInicializarDispositivoAplicativo m => ObterOuInicializar(m.Dispositivo),
        ObterTodosAlarmesTipoAplicacao m => Achar(new Pagina<Alarme>(Dados.Alarmes.Skip(m.Inicio).Take(m.Quantidade)
                .Select(a => new Alarme(new(a.Identidade), new TraducoesNome(a.Portugues, a.Espanhol, a.Ingles))).ToList()),
            AvisosAlarme.Nenhum, AvisosAlarme.Nenhum),
        ConectarRedeEletronica m => Conectar(m.Porta),
        DesconectarRedeEletronica => Desconectar(),
        ObterTodasTrcControle => Achar<IReadOnlyList<TrcControle>, AvisosTrcControle>(portaConectada?.Modulos
                .Select(d => new TrcControle(new(d.Tipo), new(d.Microcontrolador), new ConfiguracaoTrcControle { Identidade = new(d.Tipo) }))
                .ToList(), AvisosTrcControle.Nenhum, AvisosTrcControle.RedeDesconectada),
        ConfigurarTrcControle m => Configurar(m),
        _ => throw new NotSupportedException(mensagem.GetType().Name)
    };

    private static Resultado<T, TAviso> Achar<T, TAviso>(T? valor, TAviso aviso, TAviso falha) where T : class =>
        new(valor != null, valor!, valor != null ? aviso : falha);

    private static Registro? Buscar(List<Registro> registros, int identidade) =>
        registros.Find(r => r.Identidade == identidade);

    private IdentidadeSessaoDoDispositivo IdentidadeSessao() =>
        new(new IdentidadeDispositivo(Dados.Sessao.Dispositivo), Dados.Sessao.Identidade);

    private SessaoDoDispositivo Sessao() => new(IdentidadeSessao(), new ComandoSessaoDoDispositivo
    {
        IdentidadeOperador = Dados.Sessao.Operador is { } operador ? new IdentidadeOperador(operador) : null,
        IdentidadeVeiculo = Dados.Sessao.Veiculo is { } veiculo ? new IdentidadeVeiculo(veiculo) : null,
        IdentidadeTrabalho = Dados.Sessao.Trabalho is { } trabalho ? new IdentidadeTrabalho(trabalho) : null
    });

    /// <summary>Refuses another session and a job that the machine does not have.</summary>
    private AvisosSessaoDoDispositivo AlterarComando(AlterarComandoSessaoDoDispositivo m)
    {
        if (m.Identidade != IdentidadeSessao()) return AvisosSessaoDoDispositivo.SessaoNaoEncontrada;
        if (m.Comando.IdentidadeTrabalho is { } trabalho && Buscar(Dados.Trabalhos, trabalho.Valor) == null)
            return AvisosSessaoDoDispositivo.TrabalhoNaoEncontrado;

        Dados.Sessao.Operador = m.Comando.IdentidadeOperador?.Valor;
        Dados.Sessao.Veiculo = m.Comando.IdentidadeVeiculo?.Valor;
        Dados.Sessao.Trabalho = m.Comando.IdentidadeTrabalho?.Valor;
        return AvisosSessaoDoDispositivo.Nenhum;
    }

    private Resultado<DispositivoAplicativo<ParametrosAplicativoPulverizacao>, AvisosDispositivoAplicativo> ObterOuInicializar(
        IdentidadeDispositivo identidade)
    {
        var dispositivo = Dados.Dispositivos.Find(d => d.Identidade == identidade.Valor);
        if (dispositivo != null) dispositivo.ConfiguracaoPulverizacao ??= 0;

        return Achar(dispositivo == null ? null : new DispositivoAplicativo<ParametrosAplicativoPulverizacao>
        {
            ConfiguracaoPadrao = new(FabricaIdentidadeAplicativo.Pulverizacao, dispositivo.ConfiguracaoPulverizacao!.Value)
        }, AvisosDispositivoAplicativo.Ok, AvisosDispositivoAplicativo.DispositivoNaoCadastrado);
    }

    private AvisosSessaoDoDispositivo Conectar(string porta)
    {
        var dados = Dados.PortasSeriais.Find(p => p.Nome == porta);
        if (dados == null) return AvisosSessaoDoDispositivo.PortaNaoEncontrada;

        portaConectada = dados;
        return AvisosSessaoDoDispositivo.Nenhum;
    }

    private AvisosSessaoDoDispositivo Desconectar()
    {
        if (portaConectada == null) return AvisosSessaoDoDispositivo.RedeDesconectada;

        portaConectada = null;
        return AvisosSessaoDoDispositivo.Nenhum;
    }

    /// <summary>The module takes the type of its new configuration.</summary>
    private AvisosTrcControle Configurar(ConfigurarTrcControle m)
    {
        if (portaConectada == null) return AvisosTrcControle.RedeDesconectada;
        var modulo = portaConectada.Modulos.Find(d => d.Microcontrolador == m.IdentidadeMicrocontrolador.Valor);
        if (modulo == null) return AvisosTrcControle.NaoEncontrado;

        modulo.Tipo = m.Configuracao.Identidade.Valor;
        return AvisosTrcControle.Nenhum;
    }
}
