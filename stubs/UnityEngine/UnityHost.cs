// Host side of the Unity stand-in (the player, not part of Unity's API): it loads a scene, runs
// frames (Start, Invoke, Update, coroutines, LateUpdate, end-of-frame destroys), feeds input,
// screen, network state and pause, registers prefabs, and resets everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Component> pendingActivation = new List<Component>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int building;
        private static bool assetMode;

        /// <summary>Clears the scene, prefabs, loaded assets, PlayerPrefs, time, input and settings.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in gameObjects.ToArray()) MarkDestroyed(go);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            prefabs.Clear();
            destroyQueue.Clear();
            pendingStart.Clear();
            pendingActivation.Clear();
            nextFrame.Clear();
            building = 0;
            assetMode = false;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.advertisingId = string.Empty;
            Application.ClearLogListeners();
            Time.Reset();
            Input.Reset();
            Screen.width = 1024;
            Screen.height = 768;
            PlayerPrefs.Unload();
            Resources.Unload();
            AndroidJavaObject.statics.Clear();
            RenderSettings.Reset();
            // A fixed seed of 0 makes every run draw the same numbers. Unity seeds its generator
            // differently at each start.
            Random.generator = new System.Random(0);
        }

        /// <summary>The live scene objects, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return gameObjects.Where(go => Object.Alive(go)).ToArray(); }
        }

        /// <summary>Builds the scene's objects, then wakes them (Awake, OnEnable) as a scene load does.</summary>
        public static void LoadScene(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            Canvas.FitAll();
            FlushActivation();
        }

        /// <summary>Builds a prefab: asset objects outside the scene, loadable under resourcePath.</summary>
        public static GameObject Prefab(string resourcePath, Func<GameObject> build)
        {
            assetMode = true;
            try
            {
                return prefabs[resourcePath] = build();
            }
            finally
            {
                assetMode = false;
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            Canvas.FitAll();
        }

        public static bool Online
        {
            set { Application.internetReachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>The id the device reports to RequestAdvertisingIdentifierAsync.</summary>
        public static string AdvertisingId
        {
            set { Application.advertisingId = value; }
        }

        /// <summary>The touches of the next frames, until set again.</summary>
        public static void SetTouches(params Touch[] touches) { Input.touchesValue = touches; }

        public static void SetMouse(Vector2 position, bool left, bool right)
        {
            Input.mousePositionValue = position;
            Input.hostButtons[0] = left;
            Input.hostButtons[1] = right;
        }

        /// <summary>A key that goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.hostKeys.Add(key); }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Object.Alive(mb) && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit() { PlayerPrefs.Save(); }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>Runs frames for that much unscaled time.</summary>
        public static void Run(float seconds) { RunFrames(Mathf.CeilToInt(seconds / Time.frameTime - 0.001f)); }

        public static void RunFrame()
        {
            Time.Advance();
            Input.BeginFrame();
            Canvas.FitAll();
            Action[] queued = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in queued) action();

            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in starting)
                {
                    if (!Object.Alive(mb) || mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    IEnumerator routine = Send(mb, "Start", null) as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }

            foreach (Invocation invocation in invokes.ToArray())
            {
                if (Time.time < invocation.due) continue;
                invokes.Remove(invocation);
                if (Object.Alive(invocation.owner)) Send(invocation.owner, invocation.method, null);
            }

            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && Object.Alive(co.owner) && co.owner.gameObject.activeInHierarchy)
                {
                    if (Ready(co)) Step(co);
                }
                else
                {
                    coroutines.Remove(co);
                }
            }
            Broadcast("LateUpdate");

            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (Time.time < entry.Value) continue;
                destroyQueue.Remove(entry);
                if (Object.Alive(entry.Key)) DestroyNow(entry.Key);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Object.Alive(mb) && mb.started && mb.isActiveAndEnabled) Send(mb, message, null);
        }

        internal static void NextFrame(Action action) { nextFrame.Add(action); }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return gameObjects.Where(go => Object.Alive(go) && go.activeInHierarchy).SelectMany(go => go.components.ToArray()).Where(c => Object.Alive(c));
        }

        internal static void Register(GameObject go)
        {
            if (assetMode) go.isAsset = true;
            else gameObjects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (building > 0) pendingActivation.Add(c);
            else Activate(c);
        }

        internal static void FlushActivation()
        {
            if (building > 0) return;
            Component[] waiting = pendingActivation.ToArray();
            pendingActivation.Clear();
            foreach (Component c in waiting)
                if (Object.Alive(c) && c.gameObject.activeInHierarchy) Activate(c);
        }

        private static void Activate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
            if (Object.Alive(mb) && mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable", null);
                if (!mb.started) pendingStart.Add(mb);
            }
        }

        private static void Deactivate(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            Send(c, "OnDisable", null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        /// <summary>Wakes or disables the components of an object whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go)
        {
            if (go.isAsset || building > 0) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
                if (active) Activate(c);
                else Deactivate(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component component in go.components.ToArray()) Dispose(component);
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (c != null && !(c is Transform))
            {
                Dispose(c);
                c.gameObject.components.Remove(c);
            }
            else if (c == null)
            {
                obj.destroyed = true;
            }
        }

        private static void Dispose(Component c)
        {
            Deactivate(c);
            if (c.awoken) Send(c, "OnDestroy", null);
            c.destroyed = true;
            if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.waitingFor != null) return co.waitingFor.done;
            return Time.frameCount >= co.readyFrame && Time.time >= co.readyTime;
        }

        /// <summary>Runs a coroutine to its next yield; a nested IEnumerator runs in its place until it ends.</summary>
        internal static void Step(Coroutine co)
        {
            co.waitingFor = null;
            co.readyTime = 0;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                co.readyFrame = Time.frameCount + 1;
                if (yielded is WaitForSeconds) co.readyTime = Time.time + ((WaitForSeconds)yielded).seconds;
                else if (yielded is Coroutine) co.waitingFor = (Coroutine)yielded;
                else if (yielded is IEnumerator)
                {
                    co.stack.Push((IEnumerator)yielded);
                    continue;
                }
                return;
            }
        }

        private static object Send(Component c, string message, object value)
        {
            MethodInfo method = FindMessage(c.GetType(), message, value);
            return method == null ? null : Call(c, method, method.GetParameters().Length == 0 ? null : new object[] { value });
        }

        /// <summary>The instance method of that name, public or private, taking no argument or one that fits value.</summary>
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool fits = ps.Length == 0 || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value));
                    if (fits && (found == null || ps.Length == 1 && value != null)) found = m;
                }
            return methods[key] = found;
        }

        internal static object Call(Component target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
