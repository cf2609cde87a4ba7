/*
 * Connects and disconnects a USB electronics link on a chosen serial port through bus commands,
 * and waits for a controller with an expected identity to appear. The conectado flag is set only
 * when a connect returns no warning and is cleared by every disconnect, so repeated connects skip
 * the bus while it is set. AguardarEletronica picks the expected controller identity from the
 * default application configuration and polls for it once per second. If none appears, it can
 * rewrite the identity of the first reported controller and then poll again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloIhm.Microcontrolador.Dados;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle;
using Solribex.Maquina.Embarcado.Microcontroladores.Mensagens.ModuloTrc.Controle.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Pulverizacao.InicializacaoDados;

public class ComunicacaoPortaSerial
{
    private readonly SerialPortFactory serialPortFactory;
    private readonly Bus bus;
    private bool conectado;

    public ComunicacaoPortaSerial(Bus bus, MessageDialog messageDialog, SerialPortFactory serialPortFactory)
    {
        this.bus = bus;
        this.serialPortFactory = serialPortFactory;
    }

    /// <summary>
    /// Builds a new list on each call from the factory's port names and returns it as an already
    /// completed task.
    /// </summary>
    public Task<List<string>> AtualizarPortaSerial()
    {
        var ports = new List<string>();
        ports.AddRange(serialPortFactory.GetPortNames());
        return Task.FromResult(ports);
    }

    public async Task<bool> ConectarPortaSerial(IdentidadeDispositivo solicitante, string porta, uint baundrate = 115200)
    {
        // Once a connection succeeds, later calls return true without sending anything, even for a
        // different port or baud rate, until DesconectarPortaSerial is called.
        if (conectado) return true;

        try
        {
            var resultConexao = await bus.Send(new ConectarRedeEletronica(solicitante, new RedeDispositivo(RedeDispositivo.Tipo.Usb), porta, baundrate, true));
            // Any warning other than Nenhum counts as failure and leaves the flag false, so the
            // next call sends the connect command again.
            conectado = resultConexao == AvisosSessaoDoDispositivo.Nenhum;

            return conectado;
        }
        catch
        {
            // An exception from the send gives false, and the flag stays false because the guard
            // above already let the call through.
            return false;
        }
    }

    public async Task<bool> DesconectarPortaSerial(IdentidadeDispositivo solicitante)
    {
        var resultConexao = await bus.Send(new DesconectarRedeEletronica(solicitante, new RedeDispositivo(RedeDispositivo.Tipo.Usb)));
        // The flag is cleared whatever the result, so a later connect always sends again, even if
        // the disconnect reported a warning.
        conectado = false;

        return resultConexao == AvisosSessaoDoDispositivo.Nenhum;
    }

    public async Task<bool> AguardarEletronica(IdentidadeDispositivo solicitante, IdentidadeConfiguracaoAplicativo configuracaoPadrao, int seconds = 10, bool reconfigurar = true)
    {
        var identidadeTrc = new IdentidadeTrcControle(IdentidadeTrcControle.Tipo.NaoConfigurado);
        // Values 6 and 7 both map to Controlador35, and any other value keeps NaoConfigurado.
        if (configuracaoPadrao.Valor == 6)
            identidadeTrc = new IdentidadeTrcControle(IdentidadeTrcControle.Tipo.Controlador35);
        else if (configuracaoPadrao.Valor == 7)
            identidadeTrc = new IdentidadeTrcControle(IdentidadeTrcControle.Tipo.Controlador35);

        var trc = await AguardarTrcControle(solicitante, identidadeTrc, seconds);
        // Reconfiguration runs only when the first wait found nothing. It uses a fixed budget of
        // 10 attempts, and a second wait with the caller's seconds follows it.
        if (trc == null && reconfigurar)
        {
            var resultReconfiguracao = await ReconfigurarTrcControle(solicitante, identidadeTrc, 10);
            if (!resultReconfiguracao) return false;
            trc = await AguardarTrcControle(solicitante, identidadeTrc, seconds);
        }

        return trc != null;
    }

    public async Task<TrcControle> AguardarTrcControle(IdentidadeDispositivo solicitante, IdentidadeTrcControle identidadeTrcControle, int seconds = 10)
    {
        var obter = new ObterTodasTrcControle(solicitante);
        // Each iteration sends one query and waits 1 s after a miss, so seconds = 10 allows up to
        // 10 queries over about 10 s. A zero or negative value returns null without querying, and
        // a failed query only waits.
        for (int i = 0; i < seconds; i++)
        {
            var result = await bus.Send(obter);
            if (result.TryGetValue(out var trcControles, out var _))
            {
                foreach (var trc in trcControles)
                {
                    if (trc.IdentidadeTrcControle == identidadeTrcControle)
                        return trc;
                }
            }

            await Task.Delay(1000);
        }
        return null;
    }

    public async Task<bool> ReconfigurarTrcControle(IdentidadeDispositivo solicitante,  IdentidadeTrcControle identidadeTrcControle, int seconds = 10)
    {
        var obter = new ObterTodasTrcControle(solicitante);
        for (int i = 0; i < seconds; i++)
        {
            // Here the delay comes before the query, so the first check happens after 1 s.
            await Task.Delay(1000);

            var result = await bus.Send(obter);
            if (result.TryGetValue(out var trcControles, out _))
            {
                // Only the first controller reported is examined, and an empty list retries on the
                // next iteration.
                if (!trcControles.TryGetFirst(out var trcControle)) continue;
                if (trcControle.IdentidadeTrcControle == identidadeTrcControle) return true;

                // Changes the configuration object returned by the query and sends it back with
                // the new identity. A warning leaves the loop to query and retry.
                trcControle.Configuracao.Identidade = identidadeTrcControle;
                var comandoConfiguracao = new ConfigurarTrcControle(solicitante, trcControle.IdentidadeMicrocontrolador, trcControle.Configuracao);
                var resultadoComandoConfiguracao = await bus.Send(comandoConfiguracao);
                if (resultadoComandoConfiguracao == AvisosTrcControle.Nenhum) return true;

            }
        }

        // Reached only after every attempt ended without a match or a command accepted without
        // warning.
        return false;

    }
}
