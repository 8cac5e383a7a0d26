// The stand-in's player loop (the Unity engine is not available here): Awake, OnEnable, Start before the first Update,
// Update, the constraints, LateUpdate per frame, coroutines, Invoke, OnDisable/OnDestroy and destruction at the end of the frame.
// A host calls RunFrame; work posted to the main thread's SynchronizationContext runs at the start of each frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause, OnApplicationFocus;
        }

        private sealed class Invocation
        {
            public MonoBehaviour owner; public string method; public float at, repeat;
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == mainThreadId) d(state);
                else { var done = new ManualResetEventSlim(); Post(s => { d(s); done.Set(); }, state); done.Wait(); }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        private static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        private static readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
        private static int mainThreadId = -1;
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        private static double lastFrameSeconds;

        // While a scene or an asset is being built, components do not wake: a scene wakes once it is whole, an asset never.
        internal static int Suspended, BuildingAssets;

        /// <summary>The main thread's context: set by the host on the thread that runs the frames.</summary>
        public static SynchronizationContext MainThread { get; private set; }

        public static void InstallMainThread()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            MainThread = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(MainThread);
            lastFrameSeconds = clock.Elapsed.TotalSeconds;
        }

        public static bool IsMainThread => mainThreadId < 0 || Thread.CurrentThread.ManagedThreadId == mainThreadId;

        private static Messages For(Type type)
        {
            lock (messages)
            {
                if (messages.TryGetValue(type, out Messages m)) return m;
                m = new Messages();
                foreach (FieldInfo f in typeof(Messages).GetFields())
                    f.SetValue(m, Find(type, f.Name));
                return messages[type] = m;
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
                if (mi != null) return mi;
            }
            return null;
        }

        private static void Call(Component c, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator starts a coroutine here, Awake and
                // Update included; Unity accepts this only for Start and some event messages and
                // reports an error for Update, Awake and the like.
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void CallMessage(object target, string name)
        {
            MethodInfo m = null;
            for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            Messages m = For(c.GetType());
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, m.Awake);
            }
            if (!c.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Call(c, m.OnEnable);
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, For(c.GetType()).OnDisable);
        }

        internal static void HierarchyActivationChanged(GameObject root, bool active)
        {
            foreach (GameObject go in root.SelfAndDescendants(true).ToArray())
            {
                if (go != root && !go.activeSelf) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (active) { if (go.activeInHierarchy) Activate(c); }
                    else
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) StopCoroutine(mb, null, null);
                    }
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Deactivate(c);
            if (c is MonoBehaviour mb) { StopCoroutine(mb, null, null); CancelInvoke(mb, null); }
            if (c.awoken) Call(c, For(c.GetType()).OnDestroy);
            c.destroyed = true;
            c.gameObject?.components.Remove(c);
        }

        internal static void QueueDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && (co == null && routine == null || c == co || c.routine == routine))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
        }

        // Runs a coroutine until its next yield; returns whether it moved on.
        private static void Step(Coroutine co)
        {
            if (co.done || co.steppedFrame == Time.frameCount && co.started) return;
            if (!Ready(co.waiting)) return;
            co.started = true;
            co.steppedFrame = Time.frameCount;
            co.waiting = null;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            object y = co.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested);
            if (y is WaitForSeconds w) y = new WaitUntilTime(Time.time + w.seconds, false);
            
            co.waiting = y;
        }

        private sealed class WaitUntilTime
        {
            public readonly float at; public readonly bool realtime;
            public WaitUntilTime(float at, bool realtime) { this.at = at; this.realtime = realtime; }
        }

        private static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case null: return true;
                case WaitUntilTime t: return (t.realtime ? Time.realtimeSinceStartup : Time.time) >= t.at;
                case Coroutine c: return c.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                // Yielding a Task waits here until the task completes; Unity's coroutine scheduler
                // does not know tasks and resumes on the next frame, as it does for null.
                case System.Threading.Tasks.Task task: return task.IsCompleted;
                // A yield instruction not listed above, such as WaitForEndOfFrame, counts as
                // ready, so the routine resumes in the next frame's coroutine pass; Unity resumes
                // WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the
                // physics step.
                default: return true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invocations.Any(i => i.owner == (object)owner && (method == null || i.method == method));

        private static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            GameObject.All.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();

        /// <summary>Work posted to the main thread (await continuations) runs now.</summary>
        public static void RunPosted()
        {
            int n = posted.Count;
            while (n-- > 0 && posted.TryDequeue(out var item))
            {
                try { item.Item1(item.Item2); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>One frame: posted work, Start, Update, coroutines, Invoke, LateUpdate, then the frame's destructions.</summary>
        public static void RunFrame(float deltaTime = -1f)
        {
            double now = clock.Elapsed.TotalSeconds;
            // With no delta given, the real time since the last frame is used, capped at 0.1 s;
            // Unity's own cap, maximumDeltaTime, defaults to a third of a second.
            float dt = deltaTime >= 0f ? deltaTime : (float)Math.Min(now - lastFrameSeconds, 0.1);
            lastFrameSeconds = now;
            Time.Advance(dt);
            RunPosted();
            Input.BeginFrame();

            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, For(mb.GetType()).Start);
                }
            // FixedUpdate runs once per frame, before Update, with no fixed timestep; Unity calls
            // it zero or more times per frame to keep a fixed rate.
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, For(mb.GetType()).FixedUpdate);
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, For(mb.GetType()).Update);

            foreach (Invocation inv in invocations.ToArray())
            {
                if (inv.at > Time.time || !invocations.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invocations.Remove(inv);
                if (!inv.owner || !inv.owner.isActiveAndEnabled) continue;
                MethodInfo m = inv.owner.GetType().GetMethod(inv.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Call(inv.owner, m);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner) { coroutines.Remove(co); continue; }
                Step(co);
                if (co.done) coroutines.Remove(co);
            }

            Animations.ParentConstraint.EvaluateAll();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, For(mb.GetType()).LateUpdate);

            foreach (var item in pendingDestroy.ToArray())
            {
                if (item.at > Time.time) continue;
                pendingDestroy.Remove(item);
                if (Object.Alive(item.obj)) item.obj.DestroyNow();
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as Unity does when the player stops.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, For(mb.GetType()).OnApplicationQuit);
        }

        public static void SendApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, For(mb.GetType()).OnApplicationFocus, focus);
        }

        public static void SendApplicationPause(bool pause)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, For(mb.GetType()).OnApplicationPause, pause);
        }
    }
}
