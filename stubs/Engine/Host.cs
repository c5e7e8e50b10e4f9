// Stand-in for the Unity engine: the host's frame loop (boot, frames, messages, coroutines, await on the loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<GameObject> objs = new List<GameObject>(); // scene objects, in creation order
        internal static readonly List<Coroutine> cos = new List<Coroutine>();
        internal static double now; // game time
        static Loop loop = new Loop();
        static readonly Dictionary<(Type, string, bool), MethodInfo> found = new Dictionary<(Type, string, bool), MethodInfo>();
        static bool booted;

        public static event Action<float> Ticked;  // once a frame, after coroutines (tweens, SDK stand-ins)
        public static event Action Resetting;      // by Reset: stand-ins clear their static state

        // Installs the loop's SynchronizationContext on this thread; the first time, calls every static
        // [RuntimeInitializeOnLoadMethod] method of the assemblies built on the engine.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Boot()
        {
            SynchronizationContext.SetSynchronizationContext(loop);
            if (booted) return;
            booted = true;
            string me = typeof(Host).Assembly.GetName().Name;
            var asms = AppDomain.CurrentDomain.GetAssemblies().ToList();
            foreach (AssemblyName r in Assembly.GetCallingAssembly().GetReferencedAssemblies()) // the game, if not loaded yet
                try { asms.Add(Assembly.Load(r)); } catch (Exception) { }
            foreach (Assembly a in asms.Distinct().Where(a => a.GetName().Name == me || a.GetReferencedAssemblies().Any(r => r.Name == me)))
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; } catch (Exception) { continue; }
                foreach (Type t in ts.Where(t => t != null))
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        // One frame: time; awaited continuations; Start; FixedUpdate; Update; coroutines; Ticked.
        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(loop);
            const float dt = 1f / 30;
            now += dt;
            Time.deltaTime = dt;
            Time.realtimeSinceStartup = (float)now;
            Time.frameCount++;
            loop.Run();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour m in Scripts())
                    if (m.live && !m.started) { m.started = again = true; Call(m, "Start"); }
            }
            foreach (MonoBehaviour m in Scripts()) if (m.live && m.started) Call(m, "FixedUpdate");
            foreach (MonoBehaviour m in Scripts()) if (m.live && m.started) Call(m, "Update");
            foreach (Coroutine c in cos.ToArray())
                if (!c.done && c.frame != Time.frameCount && !c.Waiting()) c.Advance();
            cos.RemoveAll(c => c.done);
            foreach (Action<float> h in Ticked?.GetInvocationList() ?? Array.Empty<Delegate>())
                try { h(dt); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 30 - 1e-3); n > 0; n--) Step();
        }

        // Frames ~10 ms of real time apart (network answers arrive meanwhile) until done() or the time is up.
        public static bool RunUntil(Func<bool> done, float maxRealSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < maxRealSeconds) { Step(); Thread.Sleep(10); }
            return done();
        }

        // For tests: destroys every scene object, stops coroutines, drops awaited continuations, restores the
        // Application / Screen switches and records, then raises Resetting.
        public static void Reset()
        {
            for (int i = 0; i < 3 && objs.Count > 0; i++) // OnDestroy may make new objects
                foreach (GameObject g in objs.ToArray()) if (g.transform.p is null) Object.Destroy(g);
            objs.Clear();
            cos.Clear();
            loop = new Loop(); // continuations of earlier awaits post to the old one: they never run
            SynchronizationContext.SetSynchronizationContext(loop);
            Application.Defaults();
            foreach (Action h in Resetting?.GetInvocationList() ?? Array.Empty<Delegate>())
                try { h(); } catch (Exception e) { Debug.LogException(e); }
        }

        static MonoBehaviour[] Scripts() => objs.ToArray().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToArray();

        // Messages of the object's tree brought in line with its active state (Awake, OnEnable, OnDisable).
        internal static void Refresh(GameObject g)
        {
            if (g.asset) return;
            foreach (Component c in g.comps.ToArray()) (c as MonoBehaviour)?.Refresh();
            foreach (Transform k in g.transform.kids.ToArray()) Refresh(k.gameObject);
        }

        // Calls the method named so, public or not, declared on the most derived type that has one (no parameter;
        // or at most one for a SendMessage). An exception it throws is logged.
        internal static void Call(object target, string name, object arg = null, bool message = false)
        {
            Type type = target.GetType();
            if (!found.TryGetValue((type, name, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (message ? 1 : 0));
                found[(type, name, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        // Runs act on a later frame, as an SDK's answer comes back (Reset drops it).
        internal static void Later(Action act) => loop.Post(_ => act(), null);

        // Continuations posted from any thread run on the frame loop, inside Step.
        sealed class Loop : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback d, object s)> q = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (q) q.Enqueue((d, state)); }
            public override SynchronizationContext CreateCopy() => this;

            internal void Run() // what was posted before this frame; later posts wait for the next one
            {
                int n;
                lock (q) n = q.Count;
                while (n-- > 0)
                {
                    (SendOrPostCallback d, object s) x;
                    lock (q) x = q.Dequeue();
                    try { x.d(x.s); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A coroutine waits while keepWaiting is true (WWW: until it is done).
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // Runs on the frame loop: yield null (next frame), WaitForSeconds (game time), or a CustomYieldInstruction.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        double until;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Waiting() => wait switch
        {
            WaitForSeconds => Host.now < until - 1e-6,
            CustomYieldInstruction y => y.keepWaiting,
            _ => false,
        };

        internal void Advance()
        {
            frame = Time.frameCount;
            try
            {
                if (!done && routine.MoveNext())
                {
                    wait = routine.Current;
                    if (wait is WaitForSeconds w) until = Host.now + w.seconds;
                    return;
                }
            }
            catch (Exception x) { Debug.LogException(x); }
            done = true;
        }
    }
}
