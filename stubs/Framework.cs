// Stand-in for the terminal host's framework: the bus, results, commands, navigation, dialogs,
// presenters, the screen-model base, task helpers and the container builders (these hand on to
// Microsoft.Extensions.DependencyInjection). Only the members the spraying app calls.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Simulacao;
using Solribex.Framework.Aplicacao;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Framework.Aplicacao
{
    public enum EventLevel { Informational, Warning, Error }
}

namespace Solribex.Framework.Aplicacao.Messaging
{
    /// <summary>A message whose answer is TResposta.</summary>
    public interface Mensagem<TResposta>;

    /// <summary>Hands each message to the machine, which answers it at once.</summary>
    public sealed class Bus(MaquinaSimulada maquina)
    {
        public Task<TResposta> Send<TResposta>(Mensagem<TResposta> mensagem) =>
            Task.FromResult((TResposta)maquina.Responder(mensagem));
    }

    public sealed record Resultado<TValor, TAviso>(bool Sucesso, TValor Valor, TAviso Aviso)
    {
        public bool TryGetValue(out TValor valor, out TAviso aviso)
        {
            valor = Valor;
            aviso = Aviso;
            return Sucesso;
        }
    }

    public sealed record Pagina<T>(IReadOnlyList<T> Itens);

    public static class ExtensoesColecao
    {
        public static bool TryGetFirst<T>(this IEnumerable<T> itens, out T primeiro)
        {
            foreach (var item in itens)
            {
                primeiro = item;
                return true;
            }

            primeiro = default!;
            return false;
        }
    }
}

namespace Solribex.Framework.Infraestrutura.Native
{
    /// <summary>Lists the serial ports of the machine.</summary>
    public sealed class SerialPortFactory(MaquinaSimulada maquina)
    {
        public string[] GetPortNames() => maquina.Dados.PortasSeriais.Select(porta => porta.Nome).ToArray();
    }
}

namespace Solribex.Threading
{
    public static class ContextSwitcher
    {
        public static Troca SwitchTo(SynchronizationContext contexto) => new(contexto);

        /// <summary>Continues on the context, at once when the caller is already on it.</summary>
        public readonly struct Troca(SynchronizationContext contexto) : INotifyCompletion
        {
            public Troca GetAwaiter() => this;
            public bool IsCompleted => SynchronizationContext.Current == contexto;
            public void OnCompleted(Action continuacao) => contexto.Post(_ => continuacao(), null);
            public void GetResult() { }
        }
    }
}

namespace Solribex.Infraestrutura.Dependency
{
    public abstract class ContainerBuilder
    {
        public abstract void Register(IServiceCollection servicos);

        public ServiceProvider Build()
        {
            var servicos = new ServiceCollection();
            Register(servicos);
            return servicos.BuildServiceProvider();
        }
    }

    public sealed class ContainerRegistration(ServiceDescriptor descritor) : ContainerBuilder
    {
        public override void Register(IServiceCollection servicos) => servicos.Add(descritor);
    }

    /// <summary>Registers what each of its builders registers, in their order.</summary>
    public class ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders) : ContainerBuilder
    {
        public override void Register(IServiceCollection servicos)
        {
            foreach (var builder in builders)
                builder.Register(servicos);
        }

        public static ContainerRegistration CreateSingleton<T>() where T : class =>
            new(ServiceDescriptor.Singleton<T, T>());

        public static ContainerRegistration CreateTransient<T>() where T : class =>
            new(ServiceDescriptor.Transient<T, T>());
    }
}

namespace Solribex.Presentation.View
{
    public sealed class Factory<T>(IServiceProvider servicos) where T : notnull
    {
        public T Create() => servicos.GetRequiredService<T>();
    }

    public class PresenterBase<TModel, TIn, TOut>(TModel model) where TModel : PresentationModelBase<TIn, TOut>
    {
        public TModel Model { get; } = model;
    }

    /// <summary>Keeps every dialog shown, for the terminal to display; none waits for an answer.</summary>
    public sealed class MessageDialog
    {
        public List<(string Titulo, string Mensagem)> Exibidas { get; } = [];

        public Task ShowAsync(string titulo, string mensagem, EventLevel nivel = EventLevel.Informational)
        {
            Exibidas.Add((titulo, mensagem));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A pushed screen runs (OnRunStarting with its input) and its push completes with its result
    /// when it ends through PopAsync or Finish.
    /// </summary>
    public sealed class NavigationController
    {
        private readonly List<PresentationModelBase> pilha = [];

        public IReadOnlyList<PresentationModelBase> Pilha => pilha;

        public Task<TOut> PushAsync<TModel, TOut>(PresenterBase<TModel, Void, TOut> presenter)
            where TModel : PresentationModelBase<Void, TOut> => PushAsync(presenter, Void.Value);

        public Task<TOut> PushAsync<TModel, TIn, TOut>(PresenterBase<TModel, TIn, TOut> presenter, TIn input)
            where TModel : PresentationModelBase<TIn, TOut>
        {
            pilha.Add(presenter.Model);
            return presenter.Model.Executar(this, input);
        }

        public Task PopAsync(PresentationModelBase modelo) => Encerrar(modelo, null);

        internal Task Encerrar(PresentationModelBase modelo, object? resultado) =>
            pilha.Remove(modelo) ? modelo.Terminar(resultado) : Task.CompletedTask;
    }
}

namespace Solribex.Presentation.View.UseCase
{
    using Solribex.Presentation.View;

    public readonly record struct Void
    {
        public static Void Value => default;
    }

    public abstract class PresentationModelBase : INotifyPropertyChanged, IDisposable
    {
        internal NavigationController? Navegacao;

        public event PropertyChangedEventHandler? PropertyChanged;

        public virtual void Dispose() => PropertyChanged = null;

        protected void OnPropertyChanged(string nome) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));

        protected virtual Task OnRunFinishing() => Task.CompletedTask;

        internal abstract Task Terminar(object? resultado);
    }

    public abstract class PresentationModelBase<TIn, TOut> : PresentationModelBase
    {
        private TaskCompletionSource<TOut> execucao = new();

        protected abstract Task OnRunStarting(TIn input);

        protected Task Finish(TOut resultado) => Navegacao?.Encerrar(this, resultado) ?? Task.CompletedTask;

        internal async Task<TOut> Executar(NavigationController navegacao, TIn input)
        {
            Navegacao = navegacao;
            execucao = new TaskCompletionSource<TOut>();
            var fim = execucao.Task;
            await OnRunStarting(input);
            return await fim;
        }

        internal override async Task Terminar(object? resultado)
        {
            await OnRunFinishing();
            execucao.TrySetResult(resultado is TOut valor ? valor : default!);
        }
    }

    public enum SynchronizationBehavior { Parallel, Reject }

    /// <summary>
    /// Runs its task on each Execute; Reject drops an Execute while the last run is still going,
    /// and useSyncContext runs it on the context current at construction.
    /// </summary>
    public sealed class SynchronizedCommand : ICommand
    {
        private readonly Func<Task> tarefa;
        private readonly SynchronizationBehavior comportamento;
        private readonly SynchronizationContext? contexto;
        private Task emExecucao = Task.CompletedTask;

        public SynchronizedCommand(Func<Task> tarefa,
            SynchronizationBehavior behavior = SynchronizationBehavior.Parallel, bool useSyncContext = false)
        {
            this.tarefa = tarefa;
            comportamento = behavior;
            contexto = useSyncContext ? SynchronizationContext.Current : null;
        }

        public SynchronizedCommand(Action acao,
            SynchronizationBehavior behavior = SynchronizationBehavior.Parallel, bool useSyncContext = false)
            : this(() =>
            {
                acao();
                return Task.CompletedTask;
            }, behavior, useSyncContext)
        {
        }

        public event EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) =>
            comportamento != SynchronizationBehavior.Reject || emExecucao.IsCompleted;

        public void Execute(object? parameter)
        {
            if (!CanExecute(parameter)) return;
            if (contexto != null && contexto != SynchronizationContext.Current)
                contexto.Post(_ => Execute(parameter), null);
            else
                emExecucao = tarefa();
        }
    }

    public static class TaskExtensions
    {
        public static ConfiguredTaskAwaitable WithSync(this Task tarefa) => tarefa.ConfigureAwait(true);
        public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> tarefa) => tarefa.ConfigureAwait(true);
        public static ConfiguredTaskAwaitable NoSync(this Task tarefa) => tarefa.ConfigureAwait(false);
    }
}

namespace Simulacao
{
    /// <summary>
    /// The terminal's UI thread: posted work waits in a queue until the host runs Processar.
    /// </summary>
    public sealed class ContextoTerminal : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback Acao, object? Estado)> fila = new();

        /// <summary>
        /// Posted work only waits in this queue and runs on whichever thread calls Processar,
        /// unlike the base SynchronizationContext, whose Post hands work to the thread pool; Send
        /// and CreateCopy are not overridden, so Send still runs the callback at once on the
        /// caller's thread, and a copy is a plain SynchronizationContext that does not use this
        /// queue.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) => fila.Enqueue((d, state));

        public void Processar()
        {
            while (fila.TryDequeue(out var item))
                item.Acao(item.Estado);
        }
    }
}
