// Stand-in for Unity's player loop. Not Unity: the host (the start program or a test) runs frames
// of 1/60 s through this class; it calls the game's messages in Unity's order, runs invokes,
// coroutines, plain 2D physics, delayed destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long here, while Unity measures each frame's real
        /// duration for deltaTime.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Every error and exception logged since the last Reset, for the host to show or check.</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static event Action<bool> PackageUpdate;
        private static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<Component> _pendingAwake = new List<Component>();
        private static int _deferDepth, _assetDepth;
        private static string _pendingScene;
        internal static string activeScene = "";
        internal static int sceneHandle;

        /// <summary>Clears every object, timer and setting, and points persistentDataPath at dataPath.</summary>
        public static void Reset(string dataPath)
        {
            // The objects of the last run go as at a quit: their OnDestroy lets go of static events.
            DestroyRoots();
            foreach (var g in objects) MarkDestroyed(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); _destroyQueue.Clear();
            _pendingAwake.Clear(); _deferDepth = 0; _assetDepth = 0; _pendingScene = null; activeScene = "";
            Errors.Clear();
            Resources.registry.Clear();
            SceneManagement.SceneManager.sceneLoaded = null;
            Time.Reset(); Input.Reset(); Physics2DWorld.Reset(); Camera.main_ = null;
            Application.persistentDataPath = dataPath;
            Application.OpenedURLs.Clear();
            PlayerPrefs.Load();
            ResetHooks?.Invoke();
        }
        /// <summary>The app quits: OnApplicationQuit, then every object's OnDestroy, then the PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            DestroyRoots();
            PlayerPrefs.Save();
        }

        private static void DestroyRoots()
        {
            foreach (var g in objects.Where(o => !o.destroyed && o.transform.parent == null).ToList()) DestroyGameObject(g);
        }

        /// <summary>Stand-ins of other packages clear their static state here.</summary>
        public static event Action ResetHooks;

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }
        /// <summary>Builds a prefab: objects created inside are assets, get no messages and are not in any scene.</summary>
        public static GameObject Prefab(string resourcePath, Func<GameObject> build)
        {
            _assetDepth++;
            GameObject go;
            try { go = build(); }
            finally { _assetDepth--; }
            if (resourcePath != null) Resources.registry[resourcePath] = go;
            return go;
        }
        public static void RegisterResource(string path, Object asset) { Resources.registry[path] = asset; }
        /// <summary>The root objects of the loaded scenes, inactive ones too.</summary>
        public static GameObject[] SceneRoots() { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }

        /// <summary>Loads a scene at once, as the first scene of the app.</summary>
        public static void LoadFirstScene(string name) { _pendingScene = name; DoSceneLoad(); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Run(float seconds) { RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime))); }

        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            CallStarts();
            Time.inFixedStep = true;
            while (Time.ConsumeFixedStep())
            {
                CallAll("FixedUpdate");
                Physics2DWorld.Step(Time.fixedDeltaTime);
            }
            Time.inFixedStep = false;
            CallStarts();
            CallAll("Update");
            RunInvokes();
            RunCoroutines(false);
            PackageUpdate?.Invoke(false);
            CallAll("LateUpdate");
            Renderer.CheckVisibility();
            RunCoroutines(true);
            RunDestroyQueue();
            if (_pendingScene != null) DoSceneLoad();
            Input.EndFrame();
            // Any PlayerPrefs change is written to disk at the end of the frame it was made in,
            // while Unity by default writes them on Save or when the app quits.
            PlayerPrefs.FlushIfDirty();
        }

        // ---- objects ----
        internal static void Register(GameObject go)
        {
            if (_assetDepth > 0) { go.isAsset = true; return; }
            go.sceneHandle = sceneHandle;
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (_deferDepth > 0) { _pendingAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        private static void Awaken(Component c)
        {
            if (c.destroyed || !(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            CallMessage(mb, "Awake", null, false);
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.enableCalled)
            {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable", null, false);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (value && !mb.enableCalled) { mb.enableCalled = true; CallMessage(mb, "OnEnable", null, false); }
            else if (!value && mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null, false); }
        }

        internal static void ActivityChanged(GameObject root, bool active)
        {
            if (root.isAsset) return;
            foreach (var g in Descendants(root, true).ToList())
            {
                if (g.activeInHierarchy != active) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active)
                    {
                        if (_deferDepth > 0 && !mb.awoken) continue;
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabled && !mb.enableCalled) { mb.enableCalled = true; CallMessage(mb, "OnEnable", null, false); }
                    }
                    else
                    {
                        if (mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null, false); }
                        StopCoroutines(mb, null);
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var d in Descendants(child.gameObject, includeInactive))
                    yield return d;
        }

        internal static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (var g in objects)
            {
                if (g.destroyed || !g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
                var t = g.transform.parent;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--, t = t?.parent)
                    match = t != null && t.name == path[i];
                if (match && (!name.StartsWith("/") || t == null)) return g;
            }
            return null;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        internal static void DontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad: " + go.name + " has a parent and is not kept"); return; }
            // The object only gets a flag that keeps it through scene loads and stays where it is,
            // while Unity moves it into a separate DontDestroyOnLoad scene.
            go.dontDestroy = true;
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (obj is GameObject g && g.isAsset || obj is Component c && c.gameObject.isAsset) { Debug.LogError("Destroy: " + obj.name + " is an asset and stays"); return; }
            _destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform here takes its whole GameObject with it, while Unity refuses to destroy
            // a Transform and logs an error instead.
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void RunDestroyQueue()
        {
            if (_destroyQueue.Count == 0) return;
            var due = _destroyQueue.Where(d => d.at <= Time.time).ToList();
            _destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.transform.SetParentRaw(null);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled) { mb.enableCalled = false; CallMessage(mb, "OnDisable", null, false); }
                if (mb.awoken) CallMessage(mb, "OnDestroy", null, false);
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }

        // ---- scenes ----
        internal static void RequestScene(string name)
        {
            if (!_scenes.ContainsKey(name)) { Debug.LogError("LoadScene: no builder for the scene " + name); return; }
            _pendingScene = name;
        }

        private static void DoSceneLoad()
        {
            string name = _pendingScene;
            _pendingScene = null;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.dontDestroy) DestroyGameObject(g);
            _destroyQueue.RemoveAll(d => d.obj == null);
            activeScene = name;
            sceneHandle++;
            Build(_scenes[name]);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        /// <summary>Runs build with Awake and OnEnable held back, then calls them as a scene load would.</summary>
        public static void Build(Action build)
        {
            _deferDepth++;
            try { build(); }
            finally { _deferDepth--; }
            if (_deferDepth > 0) return;
            var pending = _pendingAwake.ToList();
            _pendingAwake.Clear();
            foreach (var c in pending)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("Instantiate: the original is null");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Cloner.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, such as a TextAsset, comes back as the same object here, not as a
            // copy, while Unity makes a copy.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            var root = Cloner.CloneHierarchy(source, map);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            var created = Descendants(root, true).ToList();
            foreach (var g in created)
            {
                Register(g);
                foreach (var c in g.components)
                    if (c is MonoBehaviour mb && !g.isAsset) behaviours.Add(mb);
            }
            foreach (var g in created)
                foreach (var c in g.components.ToArray())
                {
                    if (g.isAsset) continue;
                    if (_deferDepth > 0) _pendingAwake.Add(c);
                    else if (g.activeInHierarchy) Awaken(c);
                }
            return original is Component ? map[original] : root;
        }

        // ---- messages ----
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            _methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by name, as Unity does, logging what it throws. Returns whether a receiver was found.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool passArg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { passArg || arg != null ? ConvertArg(arg, ps[0].ParameterType) : null };
            try
            {
                var result = m.Invoke(mb, args);
                // Any message that returns an IEnumerator runs as a coroutine here, Update
                // included, while Unity reports an error for an Update written as a coroutine.
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        private static object ConvertArg(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            throw new ArgumentException("Message: an argument of type " + arg.GetType().Name + " does not fit " + type.Name);
        }

        private static void CallAll(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy && FindMethod(mb.GetType(), message) != null)
                    CallMessage(mb, message, null, false);
        }

        private static void CallStarts()
        {
            // A behaviour destroyed before its first frame, as by a Destroy right after its Instantiate, never starts.
            var dying = new HashSet<Object>(_destroyQueue.Where(d => d.at <= Time.time).Select(d => d.obj));
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy && !dying.Contains(mb) && !dying.Contains(mb.gameObject))
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null, false);
                }
        }

        /// <summary>Sends a message such as OnApplicationPause to every live behaviour.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    CallMessage(mb, message, arg, arg != null);
        }

        // ---- invokes ----
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat = -1;
        }

        private static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv) || inv.owner.destroyed) continue;
                if (inv.repeat > 0) inv.at += inv.repeat;
                else invokes.Remove(inv);
                if (FindMethod(inv.owner.GetType(), inv.method) == null)
                    Debug.LogError("Invoke: " + inv.owner.GetType().Name + " has no method " + inv.method);
                else CallMessage(inv.owner, inv.method, null, false);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + owner.name + " is inactive, so the coroutine does not start");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co, false);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (match == null || match(c))).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                bool atEnd = co.current is WaitForEndOfFrame;
                if (atEnd != endOfFrame) continue;
                if (atEnd ? co.resumeFrame == Time.frameCount && co.resumedAtEnd : co.resumeFrame >= Time.frameCount) continue;
                if (!Ready(co)) continue;
                Advance(co, endOfFrame);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.current)
            {
                case WaitForSeconds w: return Time.time >= co.waitStart + w.seconds;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        private static void Advance(Coroutine co, bool atEnd)
        {
            co.resumeFrame = Time.frameCount;
            co.resumedAtEnd = atEnd;
            while (co.stack.Count > 0)
            {
                if (co.done) return;
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.stack.Clear(); break; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.current = y;
                co.waitStart = Time.time;
                if (y is Coroutine inner && inner.done) continue;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Log(string level, string text)
        {
            if (level != "Log" && level != "Warning") Errors.Add(text);
            Console.WriteLine((level == "Log" ? "" : level + ": ") + text);
        }
    }
}
