// Stands in for the Unity engine: MonoBehaviour messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static MethodInfo Find(Type t, string name)
        {
            if (!cache.TryGetValue(t, out var d)) cache[t] = d = new Dictionary<string, MethodInfo>();
            if (d.TryGetValue(name, out var mi)) return mi;
            for (var x = t; mi == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                mi = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return d[name] = mi;
        }

        // Calls a message by reflection as Unity does; a method returning IEnumerator runs as a coroutine.
        internal bool Message(string name, object arg = null)
        {
            var mi = Find(GetType(), name);
            if (mi == null) return false;
            object r;
            try { r = mi.Invoke(this, Args(mi, arg)); }
            catch (TargetInvocationException e) { EngineLoop.Fail(e.InnerException); return true; }
            catch (ArgumentException) { Debug.LogError("Failed to call function " + name + " of class " + GetType().Name + ": wrong argument"); return true; }
            if (r is IEnumerator ie) StartRoutine(ie, name);
            return true;
        }

        // The argument as the method takes it: a default when missing, numbers converted.
        static object[] Args(MethodInfo mi, object arg)
        {
            var ps = mi.GetParameters();
            if (ps.Length == 0) return null;
            var t = ps[0].ParameterType;
            if (arg == null) return new[] { t.IsValueType ? Activator.CreateInstance(t) : null };
            return new[] { !t.IsInstanceOfType(arg) && arg is IConvertible && t.IsPrimitive ? Convert.ChangeType(arg, t) : arg };
        }

        internal void Activate()
        {
            if (destroyed || go == null || !go.activeInHierarchy) return;
            if (!awoken) { awoken = true; Message("Awake"); }
            if (enabled && !live && !destroyed && go.activeInHierarchy) { live = true; Message("OnEnable"); }
        }
        internal void Deactivate()
        {
            if (!live) return;
            live = false;
            Message("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var mi = Find(GetType(), methodName);
            if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (go == null || !go.activeInHierarchy) return StartRoutine(null, methodName);
            object ie;
            try { ie = mi.Invoke(this, Args(mi, value)); }
            catch (TargetInvocationException e) { EngineLoop.Fail(e.InnerException); return null; }
            return StartRoutine((IEnumerator)ie, methodName);
        }
        internal Coroutine StartRoutine(IEnumerator routine, string method)
        {
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, method = method };
            co.stack.Push(routine);
            EngineLoop.routines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (var c in EngineLoop.routines) if (c.owner == this && c.method == methodName) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineLoop.routines) if (c.owner == this && c.stack.Contains(routine)) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in EngineLoop.routines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new EngineLoop.Call { owner = this, name = methodName, at = Time.time + time });

    }

    // The frame loop: the player and the tests call Frame()/RunFrames() to drive every script.
    public static class EngineLoop
    {
        internal sealed class Call { public MonoBehaviour owner; public string name; public float at; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        public static float Step = 1f / 30f;
        // Field types the automatic wiring leaves null (e.g. actors a scene author would not wire).
        public static readonly HashSet<Type> Unwired = new HashSet<Type>();
        public static bool QuitRequested { get; internal set; }
        // Exceptions thrown by scripts (Unity logs them and carries on).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Fail(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

        public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static void Frame()
        {
            SceneManagement.SceneManager.LoadPending();
            Time.frameCount++;
            // Time advances by the fixed Step times timeScale on every call, whatever real time
            // has passed, so deltaTime is the same on every frame at a given scale, unlike Unity,
            // where it follows the measured frame time.
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            var all = behaviours.ToArray();
            foreach (var b in all) if (b.live && !b.started) { b.started = true; b.Message("Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var b in behaviours.ToArray()) if (b.live && b.started) b.Message("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                RunRoutines(4);
                Time.inFixed = false;
            }
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) b.Message("Update");
            Animator.Step();
            foreach (var c in invokes.ToArray())
            {
                if (c.at > Time.time || !invokes.Contains(c)) continue;
                invokes.Remove(c);
                if (c.owner.destroyed) continue;
                if (!c.owner.Message(c.name)) Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.name + " couldn't be called.");
            }
            RunRoutines(0);
            foreach (var b in behaviours.ToArray()) if (b.live && b.started) b.Message("LateUpdate");
            RunRoutines(3);
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
            SceneManagement.SceneManager.LoadPending();
        }

        // kind: 0 next frame, 1 seconds, 5 other coroutine, 3 end of frame, 4 fixed update.
        static void RunRoutines(int phase)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                bool due = phase == 3 ? c.kind == 3 : phase == 4 ? c.kind == 4 : c.frame < Time.frameCount &&
                    (c.kind == 0 || c.kind == 1 && c.until <= Time.time || c.kind == 5 && c.waitFor.done);
                if (due) Advance(c);
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top != null && top.MoveNext(); }
                catch (Exception e) { co.done = true; Fail(e); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                co.frame = Time.frameCount;
                co.kind = 0;
                switch (top.Current)
                {
                    case WaitForSeconds w: co.kind = 1; co.until = Time.time + w.s; return;
                    case WaitForEndOfFrame _: co.kind = 3; return;
                    case WaitForFixedUpdate _: co.kind = 4; return;
                    case Coroutine c: if (c.done) continue; co.kind = 5; co.waitFor = c; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    // Any other yielded value, including an AsyncOperation, resumes on the next
                    // frame like yield null, unlike Unity, which holds an AsyncOperation until it
                    // finishes.
                    default: return;
                }
            }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (var x in g.Tree(true).ToArray())
            {
                if (x != g && !x.self) continue;
                foreach (var m in x.comps.OfType<MonoBehaviour>().ToArray())
                {
                    if (nowActive) m.Activate();
                    else { m.Deactivate(); m.StopAllCoroutines(); }
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            // Destroying a Transform is silently ignored in this stub, where Unity refuses it and
            // logs an error.
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) ActiveChanged(g, false);
                foreach (var k in g.transform.kids.ToArray()) DestroyNow(k.go);
                foreach (var c in g.comps.ToArray()) Kill(c);
                g.transform.par?.kids.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c && !(c is Transform)) { Kill(c); c.go.comps.Remove(c); }
            else if (!(o is Transform)) o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour m)
            {
                m.Deactivate();
                m.StopAllCoroutines();
                if (m.awoken) m.Message("OnDestroy");
                invokes.RemoveAll(i => i.owner == m);
                behaviours.Remove(m);
            }
            c.destroyed = true;
        }

        // Takes a built object out of the scene as a prefab asset: inactive, not found, kept; its clones start active.
        public static GameObject Prefab(GameObject g)
        {
            g.SetActive(false);
            g.prefab = true;
            foreach (var x in g.Tree(true).ToArray()) objects.Remove(x);
            return g;
        }

        // A fresh world for the next test: every object goes, the clock restarts.
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); Exceptions.Clear();
            Time.time = Time.fixedTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            QuitRequested = false;
            Physics2D.Reset();
            Animator.Reset();
        }

        // What the OS does when the app goes to the background and back.
        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        internal static void Broadcast(string message, object arg)
        {
            foreach (var b in behaviours.ToArray()) if (b.live) b.Message(message, arg);
        }
    }
}
