// Stand-in for the Unity engine's player loop: scenes, Unity's call order, coroutines, Invoke, Destroy; driven by a host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object waitFor;
            public double resumeAt;
            public Coroutine handle;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static bool building;
        static int pendingScene = -1;

        /// <summary>Raised once a frame after Update, coroutines and animators (tween libraries step here).</summary>
        public static event Action Tick;

        public static int CurrentScene { get; private set; } = -1;
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();

        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.destroyed && !o.isAsset).ToList(); } }

        public static void RegisterScene(int index, Action build) { sceneBuilders[index] = build; }

        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>Builds scene index and runs Awake/OnEnable, as the player does at launch.</summary>
        public static void Launch(int index)
        {
            Time.time = 0;
            Time.deltaTime = 0;
            LoadNow(index);
        }

        /// <summary>Marks a built object and its children as a prefab (an asset: never awoken, not in the scene).</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.isAsset = true;
            foreach (Transform child in root.transform.children) MakePrefab(child.gameObject);
            return root;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.Advance(deltaTime);
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // Only Start and Update are sent as per-frame script messages, while Unity also calls
            // FixedUpdate and LateUpdate.
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && b.started && !b.destroyed) Call(b, "Update", null);
            }
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at <= Time.Now + 1e-6)
                {
                    invokes.Remove(inv);
                    if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    Finish(r);
                    continue;
                }
                if (Ready(r)) Step(r);
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b is Animator a && a.enabledState && !a.destroyed) a.Step(deltaTime);
            }
            Tick?.Invoke();
            Input.EndFrame();
            EndOfFrame();
        }

        public static void Run(float seconds, float step)
        {
            int frames = (int)Math.Round(seconds / step);
            for (int i = 0; i < frames; i++) Frame(step);
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        /// <summary>A tap on a UI element: the mouse button goes down this frame and the element becomes the selected one.</summary>
        public static void Tap(GameObject selected)
        {
            Input.mouseDown = true;
            if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.SetSelectedGameObject(selected);
        }

        public static void Pause()
        {
            Broadcast("OnApplicationFocus", false);
            Broadcast("OnApplicationPause", true);
        }

        public static void Resume()
        {
            Broadcast("OnApplicationPause", false);
            Broadcast("OnApplicationFocus", true);
        }

        /// <summary>Closes the game as Unity does: OnApplicationQuit, then every object is disabled and destroyed.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            Unload();
            CurrentScene = -1;
        }

        public static List<T> FindAll<T>() { return FindAll(typeof(T)).Cast<T>().ToList(); }

        public static List<Behaviour> FindAll(Type type)
        {
            return behaviours.Where(b => type.IsInstanceOfType(b) && !b.destroyed && !b.gameObject.isAsset && b.gameObject.activeInHierarchy).ToList();
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parentTransform; t != null; t = t.parentTransform) path = t.name + "/" + path;
            return path;
        }

        static void Broadcast(string message, object arg)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b is MonoBehaviour && !b.destroyed && !b.gameObject.isAsset && b.gameObject.activeInHierarchy)
                {
                    Call(b, message, arg == null ? null : new[] { arg });
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RegisterBehaviour(Behaviour b) { behaviours.Add(b); }

        internal static void LoadScene(int index) { pendingScene = index; }

        static void EndOfFrame()
        {
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
            }
        }

        static void LoadNow(int index)
        {
            Unload();
            CurrentScene = index;
            building = true;
            sceneBuilders[index]();
            building = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.isAsset && !go.destroyed) Refresh(go, false);
            }
        }

        static void Unload()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.isAsset) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.enabledState)
                    {
                        b.enabledState = false;
                        Call(b, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.awoken) Call(b, "OnDestroy", null);
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            pendingScene = -1;
        }

        /// <summary>Brings every behaviour under go to the state its object's activity asks for: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go) { Refresh(go, true); }

        static void Refresh(GameObject go, bool recurse)
        {
            if (building || go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
                bool shouldEnable = active && b.enabledValue && !b.destroyed;
                if (shouldEnable && !b.enabledState)
                {
                    b.enabledState = true;
                    Call(b, "OnEnable", null);
                }
                else if (!shouldEnable && b.enabledState)
                {
                    b.enabledState = false;
                    Call(b, "OnDisable", null);
                }
            }
            if (!active) routines.RemoveAll(r => r.owner.gameObject == go);
            if (recurse)
            {
                foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject, true);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enabledState)
                {
                    b.enabledState = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken) Call(b, "OnDestroy", null);
                behaviours.Remove(b);
                routines.RemoveAll(r => r.owner == b);
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) { invokes.Add((owner, method, Time.Now + delay)); }

        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case WaitForSeconds _: return Time.Now + 1e-6 >= r.resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                // Anything else yielded, such as null, WaitForFixedUpdate or an IEnumerator, lets
                // the coroutine go on next frame, while Unity waits for the next FixedUpdate on
                // WaitForFixedUpdate and runs a yielded IEnumerator as a nested coroutine.
                default: return true;
            }
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Report(r.owner, e);
                more = false;
            }
            if (!more)
            {
                Finish(r);
                return;
            }
            r.waitFor = r.body.Current;
            if (r.waitFor is WaitForSeconds w) r.resumeAt = Time.Now + w.seconds;
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        /// <summary>Calls a message method by name, as Unity does (any visibility); exceptions are logged, as in Unity's console.</summary>
        internal static void Call(Behaviour target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null && args != null) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Report(target, e.InnerException);
            }
        }

        internal static void Report(Object target, Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + " (" + target?.name + ")\n" + e.StackTrace;
            Errors.Add(text);
            Console.Error.WriteLine(text);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
