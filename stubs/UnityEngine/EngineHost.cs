// Stand-in for Unity's player loop: the frame the host steps (messages, coroutines, Invoke, destroys), Time, and the
// yield instructions. EngineHost is the host's entry point; it is not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 60f;

        internal static double time;
        internal static int frame;
        // Above zero while a scene is built or a copy is made: Awake and OnEnable wait until it is complete.
        internal static int defer;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>One frame, then Time moves on by FrameTime.</summary>
        public static void Step()
        {
            frame++;
            SceneManager.Process();
            RunStarts();
            // FixedUpdate is sent exactly once per frame here, whatever FrameTime is; Unity runs
            // it on its own fixed timestep, zero or several times a frame.
            Broadcast("FixedUpdate");
            RunStarts();
            // No LateUpdate message is ever sent, so LateUpdate methods never run here, unlike
            // Unity, which calls them after Update every frame.
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var i in invokes.ToArray())
            {
                if (i.at > time + 1e-6 || !invokes.Remove(i)) continue;
                if (i.owner) Call(i.owner, i.method);
            }
            RunCoroutines(true);
            Object[] destroyed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object d in destroyed) Kill(d);
            Sweep();
            Input.EndFrame();
            time += FrameTime;
        }

        /// <summary>Destroys every object, kept ones included, and starts time, input and scene loading afresh.</summary>
        public static void Reset()
        {
            // Again while OnDisable / OnDestroy make new objects (a manager fetched on the way out), a few rounds at most.
            for (int round = 0; round < 5 && objects.Exists(g => !g.destroyed); round++)
                foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null) Kill(g);
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            time = 0;
            frame = 0;
            defer = 0;
            Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reset();
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parentT is null && !g.kept) Kill(g);
            Sweep();
            Debug.Log("LoadScene " + name);
            defer++;
            try { if (scenes.TryGetValue(name, out Action build)) build(); }
            finally { defer--; }
            foreach (GameObject g in objects.ToArray()) if (g.transform.parentT is null) Refresh(g);
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queue = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in queue)
                {
                    if (mb.started || !mb.live || mb.destroyed) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Call(mb, message);
        }

        // A script's exception is logged and the frame goes on, as in Unity.
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Refresh(GameObject g)
        {
            if (defer > 0) return;
            foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
            foreach (Transform child in g.transform.children.ToArray()) Refresh(child.gameObject);
        }

        // Brings one script's messages in line with its object's state: Awake once when first active, OnEnable /
        // OnDisable as it turns live or not; an inactive object's coroutines end.
        internal static void Sync(MonoBehaviour mb)
        {
            if (defer > 0 || mb.destroyed) return;
            if (!mb.gameObject.activeInHierarchy)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                StopCoroutines(mb);
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.isEnabled && !mb.live)
            {
                mb.live = true;
                if (!mb.started) startQueue.Add(mb);
                Call(mb, "OnEnable");
            }
            else if (!mb.isEnabled && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                KillTree(g);
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here, while Unity logs an error for
                // it.
                if (c is Transform) return;
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void KillTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) KillComponent(c);
            foreach (Transform child in g.transform.children.ToArray()) KillTree(child.gameObject);
            g.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator runs nested, as in Unity.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.wait = y;
                c.waitFrame = frame;
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Ready(c, endOfFrame)) Advance(c);
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            if (frame <= c.waitFrame) return false;
            return !(w is WaitForSeconds) || time >= c.resumeAt - 1e-6;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.time; } }
        /// <summary>
        /// deltaTime is always FrameTime and there is no timeScale, so time never slows, pauses or
        /// varies between frames as it can in Unity.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameTime; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;
        internal bool done;
    }
}
