// Not part of Unity: the headless engine's driver for the host and the tests. It holds the scene,
// runs the life cycle and frames, registers scenes, prefabs, art and layers, and takes input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>A frame is 1/64 s; the physics steps every 0.02 s of it.</summary>
        public const float FrameTime = 1 / 64f, FixedTime = 0.02f;
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly List<string> Errors = new List<string>();
        /// <summary>While set, new objects are prefabs: outside the scene, never woken or run.</summary>
        public static bool MakingPrefabs;
        /// <summary>The joystick's axis while held off centre, else null.</summary>
        public static Vector2? Stick;
        public static string Scene { get; private set; }
        /// <summary>What GUI.Label and GUI.Button drew in the last frame.</summary>
        public static List<(string kind, Rect rect, string text, Color color)> Gui = new List<(string, Rect, string, Color)>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<(GameObject obj, double at)> timedDestroys = new List<(GameObject, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time, fixedClock;
        internal static bool inFixed, loading;
        internal static int frame;
        internal static string pendingScene;
        internal static Vector2? tap;
        static List<(string, Rect, string, Color)> drawing = new List<(string, Rect, string, Color)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public double resumeAt;
            public int frame;
        }

        public static void Reset()
        {
            foreach (var list in new IList[] { roots, destroyQueue, timedDestroys, coroutines, Errors, Gui }) list.Clear();
            Assets.Clear(); Scenes.Clear(); Layers.Clear(); Keys.Clear();
            time = fixedClock = 0;
            frame = 0;
            Screen.width = 720;
            Screen.height = 1280;
            pendingScene = Scene = null;
            Stick = tap = null;
            MakingPrefabs = false;
            Physics2D.contacts.Clear();
            DG.Tweening.DOTweenShortcuts.tweens.Clear();
            EasyJoystick.Reset();
            Umeng.Analytics.Reset();
            KTPlay.Available = false; KTPlay.Shown = 0;
        }

        /// <summary>Every object in the scene, depth first, active or not.</summary>
        public static IEnumerable<GameObject> All()
        {
            IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
            return roots.ToList().SelectMany(Tree);
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, builds the named scene, then wakes it.</summary>
        public static void Load(string name)
        {
            foreach (GameObject go in roots.Where(r => !r.kept).ToList()) DestroyNow(go);
            loading = true;
            try { Scenes[name](); }
            finally { loading = false; }
            Scene = name;
            foreach (GameObject go in roots.ToList()) Wake(go);
        }

        internal static void Wake(GameObject go)
        {
            if (go.prefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Wake(c);
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
        }

        /// <summary>Sends OnEnable or OnDisable to the awake, enabled scripts of the object and its active children.</summary>
        internal static void Toggle(GameObject go, string message)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => b.awoken && !b.destroyed && b.enabled).ToList()) Send(b, message);
            foreach (Transform child in go.transform.children.ToList()) if (child.gameObject.active) Toggle(child.gameObject, message);
        }

        /// <summary>Calls the named message on a script if it declares one; an error is logged and play goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine("error: " + e);
        }

        /// <summary>Sends a message to every script on the object, disabled ones too.</summary>
        internal static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToList().Where(c => c.awoken && !c.destroyed)) Send(c, message, args);
        }

        static List<MonoBehaviour> Running() => All().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken && !b.destroyed).ToList();

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Running().Where(b => b.started)) if (!b.destroyed) Send(b, message, args);
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Running().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour b in pending)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        /// <summary>One frame: Start, FixedUpdate and a physics step, Update, tweens, coroutines,
        /// LateUpdate, OnGUI, then destroys and a pending scene load.</summary>
        public static void Frame()
        {
            frame++;
            time += FrameTime;
            RunStarts();
            for (inFixed = true; fixedClock + FixedTime <= time + 1e-9; fixedClock = Math.Round(fixedClock + FixedTime, 6))
            {
                Broadcast("FixedUpdate");
                Physics2D.Step(FixedTime);
            }
            inFixed = false;
            RunStarts();
            Broadcast("Update");
            DG.Tweening.DOTweenShortcuts.Step(FrameTime);
            foreach (Coroutine co in coroutines.ToList())
                if (frame > co.frame && time >= co.resumeAt - 1e-6) Resume(co);
            Broadcast("LateUpdate");
            drawing = new List<(string, Rect, string, Color)>();
            Broadcast("OnGUI");
            Gui = drawing;
            foreach (var t in timedDestroys.Where(t => t.at <= time + 1e-6).ToList())
            {
                timedDestroys.Remove(t);
                DestroyNow(t.obj);
            }
            foreach (GameObject go in destroyQueue.ToList()) DestroyNow(go);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        /// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds game time.</summary>
        internal static void Resume(Coroutine co)
        {
            coroutines.Remove(co);
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) return;
            try
            {
                if (!co.routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Fail(e);
                return;
            }
            co.frame = frame;
            co.resumeAt = time + (co.routine.Current is WaitForSeconds w ? w.seconds : 0);
            coroutines.Add(co);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            bool live = go.activeInHierarchy;
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                if (live && c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
                c.destroyed = true;
                if (c.awoken) Send(c, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        internal static void Draw(string kind, Rect rect, string text) => drawing.Add((kind, rect, text, GUI.color));

        /// <summary>A tap at a GUI point (from the top left) during one frame.</summary>
        public static void Tap(float x, float y)
        {
            tap = new Vector2(x, y);
            Frame();
            tap = null;
        }

        /// <summary>One pointer event ("down", "up", "enter", "exit") on the object at the path.</summary>
        public static void Pointer(string path, string kind)
        {
            GameObject go = GameObject.Find(path) ?? throw new ArgumentException("no active object at " + path);
            var data = new PointerEventData();
            foreach (EventTrigger t in go.components.OfType<EventTrigger>().Where(t => t.enabled).ToList())
            {
                Action<PointerEventData> handler = kind switch
                {
                    "down" => t.OnPointerDown, "up" => t.OnPointerUp, "enter" => t.OnPointerEnter, "exit" => t.OnPointerExit,
                    _ => throw new ArgumentException("no pointer event " + kind)
                };
                try { handler(data); }
                catch (Exception e) { Fail(e); }
            }
        }

        /// <summary>A tap on a UI object: pointer down and up, then its Button's onClick.</summary>
        public static void Click(string path)
        {
            Pointer(path, "down");
            Pointer(path, "up");
            Button button = GameObject.Find(path)?.GetComponent<Button>();
            try { if (button != null && button.enabled) button.onClick.Invoke(); }
            catch (Exception e) { Fail(e); }
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void Quit() => Broadcast("OnApplicationQuit");
    }
}
