// Stand-in for the Unity player loop: objects, lifecycle messages, frames, coroutines, scenes,
// and the calls a host (the example, the tests) makes in place of Unity's editor and player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float Step = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static float fixedTime;
        internal static bool quit;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static GameObject[] Roots() => objects.Where(go => go.transform.parent == null).ToArray();

        /** Every object in hierarchy order: the roots in creation order, each followed by its children. */
        internal static IEnumerable<GameObject> Hierarchy(bool includeInactive) => Roots().SelectMany(go => go.Subtree(includeInactive));

        static IEnumerable<Behaviour> Behaviours(bool includeInactive) =>
            Hierarchy(includeInactive).SelectMany(go => go.components.OfType<Behaviour>()).ToArray();

        #region Messages
        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        /** Calls a message on one script; an exception is logged, as Unity does, and the game goes on. */
        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
                any |= !c.destroyed && Call(c, name, arg);
            return any;
        }

        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var b in Behaviours(false))
                if (b.live && b.started && b is MonoBehaviour)
                    Call(b, name, arg);
        }
        #endregion

        #region Lifecycle
        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.live) return;
            b.live = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b, bool stopCoroutines)
        {
            if (b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            if (stopCoroutines) StopCoroutines(c => c.owner == b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var g in go.Subtree(true).ToArray())
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (now && g.activeInHierarchy && !b.destroyed) Wake(b);
                    if (!now) Disable(b, true);
                }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours(false).Where(b => b.live && !b.started).ToArray();
                if (pending.Length == 0) return;
                foreach (var b in pending)
                    if (b.live && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
            }
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float t) =>
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var tree = go.Subtree(true).ToArray();
                foreach (var b in tree.SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
                    Disable(b, true);
                foreach (var b in tree.SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
                    if (b.awoken) Call(b, "OnDestroy");
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Disable(b, true);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go.transform.parent != null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else
                go.keepOnLoad = true;
        }
        #endregion

        #region Instantiate
        internal static Object Instantiate(Object original)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be copied here, and other objects throw
            // NotSupportedException; Unity's Instantiate also copies objects such as materials and
            // meshes.
            if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CloneStructure(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component)
                    Serialization.CopyFields(pair.Key, pair.Value, map);
            clone.transform.localPosition = source.transform.position;
            clone.transform.localRotation = source.transform.rotation;
            clone.active = false;
            clone.SetActive(source.activeSelf);
            return map[original];
        }

        static GameObject CloneStructure(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            clone.active = source.activeSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childClone = CloneStructure(child.gameObject, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            if (c.waitFor is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested);
            c.readyFrame = Time.frameCount + 1;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToArray())
                Finish(c);
        }

        static bool Ready(Coroutine c, Type phase)
        {
            switch (c.waitFor)
            {
                case WaitForFixedUpdate _: return phase == typeof(WaitForFixedUpdate);
                case WaitForEndOfFrame _: return phase == typeof(WaitForEndOfFrame);
                case WaitForSeconds _: return phase == null && Time.time >= c.resumeAt;
                case AsyncOperation op: return phase == null && op.isDone;
                case Coroutine other: return phase == null && other.done;
                default: return phase == null && Time.frameCount >= c.readyFrame;
            }
        }

        static void RunCoroutines(Type phase)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && Ready(c, phase))
                    Resume(c);
        }
        #endregion

        #region Frames and scenes
        internal static void Frame()
        {
            Time.frameCount++;
            // Each frame lasts a fixed 0.02 s of unscaled time, scaled by timeScale for time and
            // deltaTime, so a run repeats exactly; in Unity a frame lasts as long as it really
            // took.
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Step;
            RunStarts();
            for (fixedTime += Time.deltaTime; fixedTime >= Step - 1e-5f; fixedTime -= Step)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Step);
                RunCoroutines(typeof(WaitForFixedUpdate));
            }
            Broadcast("Update");
            RunCoroutines(null);
            Broadcast("LateUpdate");
            RunCoroutines(typeof(WaitForEndOfFrame));
            foreach (var d in destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.held.Clear();
            if (pendingLoad != null)
            {
                if (pendingLoad.progress < 0.9f)
                {
                    pendingLoad.progress = 0.9f;
                    return;
                }
                var op = pendingLoad;
                pendingLoad = null;
                LoadScene(pendingScene);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingScene = name;
            return pendingLoad = new AsyncOperation();
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var root in Roots().Where(go => !go.keepOnLoad))
                DestroyNow(root);
            build();
        }

        internal static void Quit()
        {
            foreach (var b in Behaviours(true).Where(b => b.awoken))
                Call(b, "OnApplicationQuit");
            // Objects keep existing and frames can still run after this, with only the quit flag
            // recording the request; a Unity player closes.
            quit = true;
        }

        internal static void Reset()
        {
            foreach (var root in Roots())
                DestroyNow(root);
            coroutines.Clear();
            destroys.Clear();
            pendingLoad = null;
            quit = false;
            fixedTime = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Physics.Clear();
        }
        #endregion
    }

    /** What the host (Unity's editor and player, here the example or a test) does to the game. */
    public static class Host
    {
        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static void Frame() => Engine.Frame();

        /** Runs frames for that many seconds of real time. */
        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Engine.Step); i > 0 && !Engine.quit; i--)
                Engine.Frame();
        }

        /** Holds a key down for one frame. */
        public static void PressKey(KeyCode key)
        {
            Input.held.Add(key);
            Engine.Frame();
        }

        /** The player leaves the game and comes back, as a phone tells it: focus and pause go, then come back. */
        public static void Background()
        {
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationPause", false);
            Engine.Broadcast("OnApplicationFocus", true);
        }

        public static bool QuitRequested => Engine.quit;
        public static IEnumerable<GameObject> Roots => Engine.Roots();

        /** The object at a path of names from its root, separated by '/'; active objects first.
         *  A popup's name carries its state ("Garage [X] "): the path may leave the state out. */
        public static GameObject Find(string path) => Find(Roots.Select(r => r.transform), path.Split('/'), 0)?.gameObject;

        static Transform Find(IEnumerable<Transform> candidates, string[] names, int i)
        {
            foreach (var t in candidates.Where(t => t.name == names[i] || t.name.StartsWith(names[i] + " [")).OrderBy(t => !t.gameObject.activeInHierarchy))
            {
                var found = i == names.Length - 1 ? t : Find(t.children, names, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        /** Clicks the Button at that path; says why when it can't. */
        public static string Click(string path)
        {
            var go = Find(path);
            var button = go?.GetComponent<UI.Button>();
            if (go == null) return "no object " + path;
            if (button == null) return path + " is not a button";
            if (!go.activeInHierarchy || !button.enabled) return path + " is not active";
            if (!button.interactable) return path + " is not interactable";
            button.onClick.Invoke();
            return null;
        }

        /** Destroys every object and starts time again (for tests). */
        public static void Reset() => Engine.Reset();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's 0.02 × timeScale; Unity gives
        /// fixedDeltaTime there, which timeScale does not change.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// This is the same as GetKey: true for the one frame PressKey holds the key. Unity's
        /// GetKeyDown is true only in the frame the key goes down, while GetKey stays true for as
        /// long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these two keys exist here, with Unity's values; Unity's KeyCode has many more.
        /// </summary>
        Escape = 27, P = 112
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /** The scene is built at the end of a later frame; the operation reports progress, then isDone. */
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}
