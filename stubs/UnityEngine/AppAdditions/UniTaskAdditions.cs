// Stand-in for the UniTask members only the app uses (Cysharp.Threading.Tasks, not served by any registry): a coroutine
// awaited as a task runs on the stand-in's player loop, on the given behaviour or else on a hidden runner.
using System;
using System.Collections;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public readonly partial struct AsyncUnit
    {
        public static readonly AsyncUnit Default = new AsyncUnit();
    }

    public readonly partial struct UniTask
    {
        /// <summary>Completes on the first frame the predicate holds.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Until(predicate).ToUniTask(timing, cancellationToken);

        private static IEnumerator Until(Func<bool> predicate)
        {
            while (!predicate()) yield return null;
        }
    }

    /// <summary>A web request awaited through UniTask that ends in an error; the stand-in's awaiter completes instead.</summary>
    public class UnityWebRequestException : Exception { }

    public static partial class UniTaskExtensions
    {
        private sealed class CoroutineRunner : MonoBehaviour { }

        private static CoroutineRunner runner;

        public static UniTask ToUniTask(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (!runner)
            {
                var go = new GameObject("[UniTask Coroutines]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<CoroutineRunner>();
            }
            return ToUniTask(enumerator, runner, cancellationToken);
        }

        public static UniTask ToUniTask(this IEnumerator enumerator, MonoBehaviour coroutineRunner) => ToUniTask(enumerator, coroutineRunner, CancellationToken.None);

        private static UniTask ToUniTask(IEnumerator enumerator, MonoBehaviour coroutineRunner, CancellationToken cancellationToken)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            coroutineRunner.StartCoroutine(Run(enumerator, done, cancellationToken));
            return new UniTask(done.Task);
        }

        // Steps the routine itself so that cancellation and exceptions reach the awaiting task.
        private static IEnumerator Run(IEnumerator enumerator, TaskCompletionSource<bool> done, CancellationToken cancellationToken)
        {
            while (true)
            {
                if (cancellationToken.IsCancellationRequested) { done.TrySetCanceled(cancellationToken); yield break; }
                bool moved;
                try { moved = enumerator.MoveNext(); }
                catch (Exception e) { done.TrySetException(e); yield break; }
                if (!moved) break;
                yield return enumerator.Current;
            }
            done.TrySetResult(true);
        }

        public static async UniTask<AsyncUnit> AsAsyncUnitUniTask(this UniTask task)
        {
            await task;
            return AsyncUnit.Default;
        }
    }
}

namespace Cysharp.Threading.Tasks
{
    public static partial class UniTaskExtensions
    {
        /// <summary>An engine operation (a scene load...) awaited until it completes.</summary>
        public static TaskAwaiter GetAwaiter(this AsyncOperation operation)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            operation.completed += _ => done.TrySetResult(true);
            return ((Task)done.Task).GetAwaiter();
        }

        /// <summary>A coroutine that waits for the task; a failed task throws in the coroutine.</summary>
        public static IEnumerator ToCoroutine<T>(this UniTask<T> task)
        {
            while (!task.Task.IsCompleted) yield return null;
            task.Task.GetAwaiter().GetResult();
        }
    }
}
