// Stand-in for the Unity engine: the host's frame loop, lifecycle messages, coroutines, invokes, deferred Destroy and the await context.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static partial class Host
    {
        internal enum Phase { Idle, Start, Update, Coroutines, Late, EndOfFrame, End }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public bool cancelled;
        }

        sealed class FrameContext : SynchronizationContext
        {
            readonly object gate = new object();
            readonly List<(SendOrPostCallback callback, object state, int frame)> queue = new List<(SendOrPostCallback, object, int)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (gate)
                    queue.Add((d, state, Frame));
            }

            /// <summary>
            /// This stub always runs the callback at once on the calling thread. Unity's
            /// synchronization context instead queues a Send from another thread for the main
            /// thread and blocks until it has run.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            internal void Pump()
            {
                var run = new List<(SendOrPostCallback callback, object state, int frame)>();
                lock (gate)
                {
                    run.AddRange(queue.FindAll(i => i.frame < Frame));
                    queue.RemoveAll(i => i.frame < Frame);
                }
                foreach (var item in run)
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Report(e, null);
                    }
                }
            }

            internal void Clear()
            {
                lock (gate)
                    queue.Clear();
            }
        }

        public static float DeltaTime = 0.02f;
        const float Slack = 1e-4f;
        internal static volatile int Frame;
        internal static Phase phase;
        static bool quiet;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(System.Type, string, System.Type), MethodInfo> methods = new Dictionary<(System.Type, string, System.Type), MethodInfo>();
        static readonly FrameContext context = new FrameContext();

        static partial void BeginFrameInput();
        static partial void AdvanceTime(float dt);
        static partial void StepPhysics();
        static partial void ResetInput();
        static partial void ResetTime();
        static partial void ResetUi();
        static partial void ResetPhysics();

        public static bool HasQuit { get; private set; }

        public static void Step(int frames = 1)
        {
            for (var i = 0; i < frames && !HasQuit; i++)
                Frame1();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (var i = 0; i < maxFrames && !HasQuit; i++)
            {
                if (done())
                    return true;
                Frame1();
            }
            return done();
        }

        public static void RunUntilQuit(CancellationToken ct = default)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!HasQuit && !ct.IsCancellationRequested)
            {
                var start = clock.Elapsed.TotalSeconds;
                Frame1();
                var wait = DeltaTime - (clock.Elapsed.TotalSeconds - start);
                if (wait > 0)
                    ct.WaitHandle.WaitOne(TimeSpan.FromSeconds(wait));
            }
        }

        public static void Reset()
        {
            EnsureContext();
            quiet = true;
            try
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed)
                        DestroyGameObject(go.tr.root.go);
            }
            finally
            {
                quiet = false;
            }
            objects.Clear();
            pendingStart.Clear();
            updaters.Clear();
            coroutines.Clear();
            pendingOperations.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            prefabs.Clear();
            context.Clear();
            Frame = 0;
            phase = Phase.Idle;
            HasQuit = false;
            Application.quitRequested = false;
            Application.quitCancelled = false;
            ResetInput();
            ResetTime();
            ResetUi();
            ResetPhysics();
        }

        public static void RegisterPrefab(string path, Object prefab)
        {
            prefabs[path] = prefab;
            var go = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (go == null || go.isAsset)
                return;
            var was = go.activeInHierarchy;
            go.isAsset = true;
            if (was)
                ActivationChanged(go, false);
        }

        internal static Object LoadPrefab(string path) => path != null && prefabs.TryGetValue(path, out var o) && o != null ? o : null;

        public static void NameLayer(int layer, string name) => LayerMask.layerNames[layer] = name;

        static void Frame1()
        {
            EnsureContext();
            Frame++;
            phase = Phase.Start;
            BeginFrameInput();
            AdvanceTime(DeltaTime);
            RunStarts();
            phase = Phase.Update;
            foreach (var mb in updaters.ToArray())
                if (mb.isActiveAndEnabled)
                    CallMessage(mb, "Update");
            phase = Phase.Coroutines;
            foreach (var op in pendingOperations.ToArray())
            {
                try
                {
                    op.Poll();
                }
                catch (Exception e)
                {
                    Report(e, null);
                }
            }
            pendingOperations.RemoveAll(o => o.isDone);
            RunCoroutines();
            context.Pump();
            phase = Phase.Late;
            foreach (var mb in updaters.ToArray())
                if (mb.isActiveAndEnabled)
                    CallMessage(mb, "LateUpdate");
            StepPhysics();
            phase = Phase.EndOfFrame;
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && co.waitFrame <= Frame)
                    Advance(co);
            phase = Phase.End;
            RunInvokes();
            RunDestroys();
            HandleQuit();
            objects.RemoveAll(o => o.destroyed);
            updaters.RemoveAll(m => m.destroyed);
            coroutines.RemoveAll(c => c.done);
            phase = Phase.Idle;
        }

        static void EnsureContext()
        {
            if (SynchronizationContext.Current != context)
                SynchronizationContext.SetSynchronizationContext(context);
        }

        static void RunStarts()
        {
            for (var pass = 0; pass < 16; pass++)
            {
                var any = false;
                foreach (var mb in pendingStart.ToArray())
                {
                    if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled)
                        continue;
                    mb.started = true;
                    any = true;
                    if (FindMessage(mb.GetType(), "Update") != null || FindMessage(mb.GetType(), "LateUpdate") != null)
                        updaters.Add(mb);
                    if (CallMessage(mb, "Start") is IEnumerator routine && mb.isActiveAndEnabled)
                        StartCoroutine(mb, routine, "Start");
                }
                pendingStart.RemoveAll(m => m.started || m.destroyed);
                if (!any)
                    break;
            }
        }

        static void HandleQuit()
        {
            if (!Application.quitRequested)
                return;
            Application.quitRequested = false;
            Application.quitCancelled = false;
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed)
                            CallMessage(mb, "OnApplicationQuit");
            if (!Application.quitCancelled)
                HasQuit = true;
            Application.quitCancelled = false;
        }

        internal static void Report(Exception e, Object context)
        {
            if (quiet)
                return;
            if (context is null)
                Debug.LogException(e);
            else
                Debug.LogException(e, context);
        }

        // Objects and lifecycle.

        internal static void RegisterObject(GameObject go) => objects.Add(go);

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (!c.destroyed)
                            yield return c;
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            var t = mb.GetType();
            if (FindMessage(t, "Start") != null || FindMessage(t, "Update") != null || FindMessage(t, "LateUpdate") != null)
                pendingStart.Add(mb);
        }

        internal static void Wake(Component c)
        {
            if (c is not MonoBehaviour mb)
                return;
            EnsureContext();
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.destroyed || !mb.go.activeInHierarchy)
                return;
            if (mb.enabledFlag && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active)
                Activate(go);
            else
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (!c.destroyed && ReferenceEquals(c.go, go))
                    Wake(c);
                if (!go.activeInHierarchy)
                    return;
            }
            foreach (var child in go.tr.children.ToArray())
                if (child.go.activeFlag && ReferenceEquals(child.parentT, go.tr))
                    Activate(child.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    if (mb.onEnableCalled)
                    {
                        mb.onEnableCalled = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            foreach (var child in go.tr.children.ToArray())
                if (child.go.activeFlag)
                    Deactivate(child.go);
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity));

        static void RunDestroys()
        {
            for (var pass = 0; pass < 8 && destroyQueue.Count > 0; pass++)
            {
                var now = Time.time;
                var due = destroyQueue.FindAll(d => d.due <= now + Slack);
                if (due.Count == 0)
                    return;
                destroyQueue.RemoveAll(d => d.due <= now + Slack);
                foreach (var d in due)
                    Object.DestroyImmediate(d.obj);
            }
        }

        static void Tree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.tr.children)
                Tree(child.go, list);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
                return;
            var tree = new List<GameObject>();
            Tree(go, tree);
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                        Retire(mb, false);
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        CallMessage(mb, "OnDestroy");
            foreach (var g in tree)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    c.OnDetached();
                }
                g.destroyed = true;
            }
            go.tr.parentT?.children.Remove(go.tr);
            Transform.Changed();
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Retire(mb, false);
                if (mb.awoken)
                    CallMessage(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            c.OnDetached();
        }

        static void Retire(MonoBehaviour mb, bool quietly)
        {
            StopCoroutines(mb, co => true);
            CancelInvokes(mb, null);
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        // Messages by reflection.

        internal static MethodInfo FindMessage(System.Type type, string name)
        {
            var key = (type, name, typeof(void));
            if (methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            return methods[key] = found;
        }

        internal static MethodInfo FindMethod(System.Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType() ?? typeof(object));
            if (methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name)
                        continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0)
                        none ??= m;
                    else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        one ??= m;
                }
                found = arg == null ? none ?? one : one ?? none;
            }
            return methods[key] = found;
        }

        internal static object CallMessage(Object target, string name)
        {
            var m = FindMessage(target.GetType(), name);
            return m == null ? null : Call(m, target, null);
        }

        static object Call(MethodInfo m, Object target, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e, target);
                return null;
            }
        }

        internal static bool Send(GameObject go, string methodName, object value)
        {
            var any = false;
            foreach (var c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.destroyed)
                    continue;
                var m = FindMethod(mb.GetType(), methodName, value);
                if (m == null)
                    continue;
                any = true;
                Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return any;
        }

        // Invoke.

        internal static void AddInvoke(MonoBehaviour mb, string name, float time) => invokes.Add(new Invocation { owner = mb, name = name, due = Time.time + time });

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (var i in invokes)
                if (ReferenceEquals(i.owner, mb) && (name == null || i.name == name))
                    i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.owner.destroyed)
                {
                    i.cancelled = true;
                    continue;
                }
                if (Time.time + Slack < i.due)
                    continue;
                i.cancelled = true;
                var m = FindMethod(i.owner.GetType(), i.name, null);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else
                    Call(m, i.owner, null);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // Coroutines.

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && ReferenceEquals(co.owner, mb) && match(co))
                    Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.wait = Coroutine.Wait.None;
            var waiters = co.waiters;
            co.waiters = null;
            if (waiters != null)
                foreach (var w in waiters)
                    if (!w.done && w.wait == Coroutine.Wait.Routine && ReferenceEquals(w.waitOn, co))
                        Advance(w);
        }

        static void Advance(Coroutine co)
        {
            EnsureContext();
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    Finish(co);
                    return;
                }
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                co.waitOn = y;
                co.waitFrame = Frame;
                switch (y)
                {
                    case WaitForSeconds s:
                        co.wait = Coroutine.Wait.Seconds;
                        co.waitTime = Time.time + s.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        co.waitFrame = phase != Phase.Idle && phase < Phase.EndOfFrame ? Frame : Frame + 1;
                        return;
                    case Coroutine c:
                        if (c.done)
                            continue;
                        (c.waiters ??= new List<Coroutine>()).Add(co);
                        co.wait = Coroutine.Wait.Routine;
                        return;
                    case CustomYieldInstruction cy:
                        if (!KeepWaiting(co, cy))
                            continue;
                        co.wait = Coroutine.Wait.Custom;
                        return;
                    case AsyncOperation _:
                        co.wait = Coroutine.Wait.Async;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static bool KeepWaiting(Coroutine co, CustomYieldInstruction cy)
        {
            try
            {
                return cy.keepWaiting;
            }
            catch (Exception e)
            {
                Report(e, co.owner);
                Finish(co);
                return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.waitFrame >= Frame)
                    continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                var ready = co.wait switch
                {
                    Coroutine.Wait.NextFrame => true,
                    Coroutine.Wait.Seconds => Time.time + Slack >= co.waitTime,
                    Coroutine.Wait.Custom => !KeepWaiting(co, (CustomYieldInstruction)co.waitOn),
                    Coroutine.Wait.Async => ((AsyncOperation)co.waitOn).isDone,
                    _ => false
                };
                if (ready && !co.done)
                    Advance(co);
            }
        }
    }
}
