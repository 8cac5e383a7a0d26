// Stand-in for UniTask (Cysharp.Threading.Tasks, not served by any registry): UniTask and UniTask<T> over System.Threading.Tasks,
// with the thread switches the project calls; the main thread is the stand-in engine's player loop.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate }

    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        private readonly Task task;
        public UniTask(Task task) { this.task = task; }

        internal Task Task => task ?? Task.CompletedTask;
        /// <summary>
        /// Awaiting goes through TaskAwaiter, so the continuation returns to the awaiting code's
        /// SynchronizationContext and the same UniTask can be awaited again. A real UniTask
        /// captures no context and may be awaited only once.
        /// </summary>
        public TaskAwaiter GetAwaiter() => Task.GetAwaiter();
        public Task AsTask() => Task;

        public static UniTask CompletedTask => default;
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>
        /// This waits wall-clock time on a timer and ignores ignoreTimeScale and delayTiming.
        /// UniTask's Delay is checked in the chosen player-loop phase and follows Time.timeScale
        /// unless ignoreTimeScale is set.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            new UniTask(Task.Delay(delayTimeSpan, cancellationToken));

        public static YieldAwaitable Yield() => Task.Yield();
        /// <summary>
        /// The timing is ignored: Task.Yield resumes through the current SynchronizationContext or
        /// the thread pool, not at the given player-loop phase as UniTask does.
        /// </summary>
        public static YieldAwaitable Yield(PlayerLoopTiming timing) => Task.Yield();

        public static SwitchAwaitable SwitchToMainThread(CancellationToken cancellationToken = default) => new SwitchAwaitable(Engine.MainThread);
        /// <summary>
        /// Awaiting this finishes at once when already on a pool thread with no context. UniTask's
        /// SwitchToThreadPool always queues the rest of the method to the pool.
        /// </summary>
        public static SwitchAwaitable SwitchToThreadPool() => new SwitchAwaitable(null);

        /// <summary>On dispose, returns to the context that was current when it was made.</summary>
        public static ReturnToContext ReturnToCurrentSynchronizationContext(bool dontPostWhenSameContext = true, CancellationToken cancellationToken = default) =>
            new ReturnToContext(SynchronizationContext.Current);

        public static implicit operator UniTask(Task task) => new UniTask(task);
    }

    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder<>))]
    public readonly partial struct UniTask<T>
    {
        private readonly Task<T> task;
        public UniTask(Task<T> task) { this.task = task; }
        public UniTask(T result) { task = System.Threading.Tasks.Task.FromResult(result); }

        internal Task<T> Task => task ?? System.Threading.Tasks.Task.FromResult(default(T));
        public TaskAwaiter<T> GetAwaiter() => Task.GetAwaiter();
        public Task<T> AsTask() => Task;
        public static implicit operator UniTask(UniTask<T> t) => new UniTask(t.Task);
        public static implicit operator UniTask<T>(Task<T> task) => new UniTask<T>(task);
    }

    public readonly partial struct SwitchAwaitable : INotifyCompletion
    {
        private readonly SynchronizationContext target;
        public SwitchAwaitable(SynchronizationContext target) { this.target = target; }
        public SwitchAwaitable GetAwaiter() => this;

        // Already there when the target is the main thread and this is it (or no loop runs), or the pool and this is not the main thread.
        public bool IsCompleted => target == null ? Thread.CurrentThread.IsThreadPoolThread && SynchronizationContext.Current == null
                                                  : Engine.IsMainThread;
        public void GetResult() { }

        public void OnCompleted(Action continuation)
        {
            if (target == null) ThreadPool.QueueUserWorkItem(_ => continuation());
            else target.Post(_ => continuation(), null);
        }
    }

    public readonly partial struct ReturnToContext
    {
        private readonly SynchronizationContext context;
        public ReturnToContext(SynchronizationContext context) { this.context = context; }
        public SwitchAwaitable DisposeAsync() => new SwitchAwaitable(context ?? Engine.MainThread);
    }

    public static partial class UniTaskExtensions
    {
        public static UniTask AsUniTask(this Task task) => new UniTask(task);
        public static UniTask<T> AsUniTask<T>(this Task<T> task) => new UniTask<T>(task);

        public static async UniTask ContinueWith<T>(this UniTask<T> task, Action<T> continuationFunction) => continuationFunction(await task);
        public static async UniTask<TR> ContinueWith<T, TR>(this UniTask<T> task, Func<T, TR> continuationFunction) => continuationFunction(await task);
        public static async UniTask ContinueWith(this UniTask task, Action continuationFunction) { await task; continuationFunction(); }

        public static void Forget(this UniTask task) => task.Task.ContinueWith(t => Debug.LogException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public partial struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder inner;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public partial struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> inner;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(inner.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult(T result) => inner.SetResult(result);
        public void SetException(Exception exception) => inner.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
