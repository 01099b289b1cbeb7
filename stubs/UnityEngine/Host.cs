// Stand-in for the Unity 4.6 engine's player loop, plus the host API that a test or the example uses to do
// the engine's part: build objects (inactive first when fields must be set before Awake), step frames,
// press keys and the mouse, and see which level the game asked to load, which movie it played and whether it quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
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
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int yieldedFrame;
        internal double resumeAt;
        internal Coroutine waitingFor;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public static class Host
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time;

        /// <summary>Scene indexes the game asked Application.LoadLevel for, in order.</summary>
        public static readonly List<int> LevelsRequested = new List<int>();
        /// <summary>Movies the game asked Handheld to play.</summary>
        public static readonly List<string> MoviesPlayed = new List<string>();
        /// <summary>What the game reported through Social.</summary>
        public static readonly List<string> SocialReports = new List<string>();
        public static bool QuitRequested;

        /// <summary>Runs one frame of the given length: Start, Update, coroutines, LateUpdate, triggers, end of frame, destroys.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time = (float)time;
            Input.BeginFrame();

            var behaviours = LiveComponents().OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => Runs(b) && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => Runs(b) && b.started)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && !c.endOfFrame && c.waitingFor == null && c.yieldedFrame < frame && time + 1e-6 >= c.resumeAt) Advance(c);
            foreach (var b in behaviours.Where(b => Runs(b) && b.started)) Send(b, "LateUpdate");
            Physics.CheckTriggers();
            foreach (var c in coroutines.Where(c => !c.done && c.endOfFrame).ToList()) Advance(c);
            coroutines.RemoveAll(c => c.done);

            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Input.EndFrame();
            InControl.InputManager.EndFrame();
        }

        /// <summary>Runs frames of the given length until the given game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>A key that goes down in the next frame and is released after it.</summary>
        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        /// <summary>A key held from the next frame until released.</summary>
        public static void HoldKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }

        /// <summary>The mouse for the next frames: its screen position (pixels, y up) and whether its left button is down.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.mousePosition = position;
            Input.mouseHeld = pressed;
        }

        /// <summary>Where PlayerPrefs are kept; setting it drops what was read, as a new process would.</summary>
        public static void SetPlayerPrefsFile(string path) { PlayerPrefs.Open(path); }

        /// <summary>Destroys every object at once and clears time, input, coroutines and the records: a fresh scene.</summary>
        public static void Reset()
        {
            for (int i = 0; i < 10 && objects.Count > 0; i++)
                foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            coroutines.Clear();
            toDestroy.Clear();
            frame = 0;
            time = 0;
            Time.time = 0;
            LevelsRequested.Clear();
            MoviesPlayed.Clear();
            SocialReports.Clear();
            QuitRequested = false;
            Application.loadedLevel = 0;
            Input.Clear();
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return objects.ToList().Where(o => !o.destroyed && !o.isAsset).SelectMany(o => o.components.ToList()).Where(c => !c.destroyed);
        }

        private static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.activeInHierarchy) Awaken(mb);
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) if (go.activeInHierarchy) Awaken(mb);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var c in coroutines.Where(c => c.owner.gameObject == go)) c.done = true;
            foreach (var child in go.transform.children) if (child.gameObject.activeSelf) Deactivated(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                foreach (var co in coroutines.Where(co => co.owner == mb)) co.done = true;
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Calls a message method by name as the engine does: private or not, the most derived declaration.</summary>
        internal static void Send(MonoBehaviour target, string name, object arg = null)
        {
            var type = target.GetType();
            MethodInfo method;
            if (!methods.TryGetValue((type, name), out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[(type, name)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && (c == coroutine || (routine != null && c.routine == routine))))
                c.done = true;
        }

        private static void Advance(Coroutine c)
        {
            c.endOfFrame = false;
            c.waitingFor = null;
            while (true)
            {
                if (c.done) return;
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    foreach (var w in c.waiters.ToList()) Advance(w);
                    return;
                }
                var y = c.routine.Current;
                c.yieldedFrame = frame;
                c.resumeAt = 0;
                var inner = y as Coroutine;
                if (inner != null)
                {
                    if (inner.done) continue;
                    c.waitingFor = inner;
                    inner.waiters.Add(c);
                }
                else if (y is WaitForSeconds)
                {
                    c.resumeAt = time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.endOfFrame = true;
                }
                return;
            }
        }
    }
}
