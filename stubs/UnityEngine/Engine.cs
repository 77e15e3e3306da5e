// Plain stand-in for the Unity player loop, written for this project: it runs the scenes that the
// start registers by name, sends the life-cycle messages, steps coroutines, physics and audio, and
// keeps time. No renderer, no editor. Engine is the stand-in's own door for the start and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    internal sealed class SceneData {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool loaded;
    }

    public static class Engine {
        public const float FrameTime = 1f / 60f;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly SceneData keep = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData active, building;
        internal static readonly List<Action> pending = new List<Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static float fixedTime;
        internal static bool inFixed;

        // The start registers each scene's builder under the name the scripts load it by.
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        // Makes a prefab: an object of no scene, which runs nothing until it is instantiated.
        public static GameObject Prefab(GameObject go) {
            if (go.scene != null) go.scene.roots.Remove(go);
            go.scene = null;
            return go;
        }

        // Clears every scene, object and clock, as a new run of the player would.
        public static void Reset() {
            foreach (SceneData s in scenes.Concat(new[] { keep })) foreach (GameObject g in s.roots.ToArray()) DestroyNow(g);
            scenes.Clear(); keep.roots.Clear(); pending.Clear(); coroutines.Clear(); timedDestroys.Clear(); destroyQueue.Clear();
            active = building = null;
            SceneManager.sceneLoadedHandlers = null;
            SceneManager.sceneUnloadedHandlers = null;
            Time.Reset(); Input.Release(); Physics.Clear();
            Application.quitting = false;
        }

        public static void Start(string firstScene) {
            SceneManager.LoadScene(firstScene);
            Frame();
        }

        public static void Frame() {
            Input.BeginFrame();
            Time.BeginFrame();
            foreach (MonoBehaviour b in Running()) if (!b.started && b.running) { b.started = true; Send(b, "Start"); }
            fixedTime += Time.deltaTime;
            inFixed = true;
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime - 1e-5f) {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running()) if (b.started && b.running) Send(b, "FixedUpdate");
                Physics.Step();
                foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.wait is WaitForFixedUpdate) Step(c);
            }
            inFixed = false;
            foreach (MonoBehaviour b in Running()) if (b.started && b.running) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Running()) if (b.started && b.running) Send(b, "LateUpdate");
            foreach (AudioSource a in Live<AudioSource>()) a.Advance(Time.deltaTime);
            foreach (var d in timedDestroys.Where(d => d.Key <= Time.time).ToArray()) {
                timedDestroys.Remove(d);
                DestroyNow(d.Value);
            }
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            RunPending();
        }

        public static void Run(float seconds) {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !Application.quitting; i++) Frame();
        }

        public static void Quit() {
            foreach (MonoBehaviour b in Running()) Send(b, "OnApplicationQuit");
        }

        internal static void RunPending() {
            while (pending.Count > 0) {
                Action a = pending[0];
                pending.RemoveAt(0);
                a();
            }
        }

        // ---- scenes ----
        internal static void Load(string name, LoadSceneMode mode) {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            if (mode == LoadSceneMode.Single) foreach (SceneData s in scenes.ToArray()) Unload(s);
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            building = scene;
            try { builders[name](); } finally { building = null; }
            scene.loaded = true;
            foreach (GameObject g in scene.roots.ToArray()) Activate(g);
            Call(() => SceneManager.sceneLoadedHandlers?.Invoke(new Scene(scene), mode));
        }

        internal static void Unload(SceneData scene) {
            if (!scenes.Contains(scene)) return;
            foreach (GameObject g in scene.roots.ToArray()) DestroyNow(g);
            scene.loaded = false;
            scenes.Remove(scene);
            if (active == scene) active = scenes.FirstOrDefault();
            Call(() => SceneManager.sceneUnloadedHandlers?.Invoke(new Scene(scene)));
        }

        internal static void Adopt(GameObject go) {
            go.scene = building ?? active;
            go.scene?.roots.Add(go);
        }

        internal static void Reparent(GameObject go, Transform newParent) {
            if (go.transform.parent == null && go.scene != null) go.scene.roots.Remove(go);
            if (newParent == null) {
                go.scene = SceneOf(go) ?? active;
                go.scene?.roots.Add(go);
            } else go.scene = null;
        }

        internal static void KeepOnLoad(Object obj) {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            if (go.scene == null || go.scene == keep) return;
            go.scene.roots.Remove(go);
            go.scene = keep;
            keep.roots.Add(go);
        }

        internal static SceneData SceneOf(GameObject go) { return go.transform.root.gameObject.scene; }
        internal static bool IsLive(GameObject go) { SceneData s = SceneOf(go); return !go.destroyed && s != null && s.loaded; }

        // ---- finding ----
        internal static IEnumerable<GameObject> Tree(GameObject go) {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Tree(c.gameObject)) yield return g;
        }

        internal static IEnumerable<GameObject> LiveObjects() {
            foreach (SceneData s in scenes.Concat(new[] { keep }).ToArray())
                if (s.loaded) foreach (GameObject r in s.roots.ToArray())
                    foreach (GameObject g in Active(r)) yield return g;
        }

        static IEnumerable<GameObject> Active(GameObject go) {
            if (go.destroyed || !go.active) yield break;
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                foreach (GameObject g in Active(c.gameObject)) yield return g;
        }

        internal static IEnumerable<T> Live<T>() {
            foreach (GameObject g in LiveObjects()) {
                if (g is T t) yield return t;
                foreach (Component c in g.components.ToArray()) if (c is T tc && !c.destroyed) yield return tc;
            }
        }

        static List<MonoBehaviour> Running() { return Live<MonoBehaviour>().ToList(); }

        // ---- life cycle ----
        internal static void Activate(GameObject go) {
            if (go.destroyed || !go.activeInHierarchy || !IsLive(go)) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform t in go.transform.children.ToArray()) Activate(t.gameObject);
        }

        internal static void Wake(Component c) {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour) Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.running && !b.destroyed && b.gameObject.activeInHierarchy) {
                b.running = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go) {
            foreach (Component c in go.components.ToArray()) Disable(c);
            foreach (Transform t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        static void Disable(Component c) {
            if (!c.running) return;
            c.running = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b) {
            if (b.enabled) { if (IsLive(b.gameObject)) Wake(b); }
            else Disable(b);
        }

        internal static void Destroy(Object obj, float t) {
            if (obj == null) return;
            if (t > 0) timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj) {
            if (obj == null) return;
            if (obj is GameObject go) {
                foreach (GameObject g in Tree(go).ToArray()) foreach (Component c in g.components.ToArray()) Disable(c);
                foreach (GameObject g in Tree(go).ToArray()) {
                    foreach (Component c in g.components.ToArray()) {
                        if (c.awoken && c is MonoBehaviour) Send(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else go.scene?.roots.Remove(go);
            } else if (obj is Component comp && !(obj is Transform)) {
                Disable(comp);
                if (comp.awoken && comp is MonoBehaviour) Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            } else obj.destroyed = true;
        }

        // ---- messages ----
        internal static void Send(Component target, string message, params object[] args) {
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m != null) Call(() => m.Invoke(target, args));
        }

        static MethodInfo FindMessage(Type type, string message, int argc) {
            string key = type.FullName + "." + message + argc;
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == argc);
            return messages[key] = found;
        }

        // An exception in a message, coroutine or event handler is logged and the frame goes on.
        internal static void Call(Action a) {
            try { a(); } catch (Exception e) {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        // ---- coroutines ----
        static bool Ready(Coroutine c) {
            if (c.waitFrame >= Time.frameCount) return false;
            switch (c.wait) {
                case null: return true;
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case WaitForFixedUpdate _: return false;
                case Coroutine inner: return inner.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        internal static void Step(Coroutine c) {
            if (c.done) return;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.waitFrame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        // ---- instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            copy.scene = active;
            active?.roots.Add(copy);
            Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            // Made outside any scene; Clone places the copy's root.
            GameObject go = Prefab(new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]));
            go.tag = src.tag; go.layer = src.layer; go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) { go.transform._parent = parent; parent.children.Add(go.transform); }
            foreach (Component c in src.components) {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform t in src.transform.children) CopyTree(t.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Copies every instance field of every type below Component, including private fields and
        /// fields that are not serialized. Unity's Instantiate copies only serialized fields. A
        /// field that holds a plain class instance ends up shared by the original and the copy,
        /// whereas Unity gives the copy its own serialized copy.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // References into the copied hierarchy point at the copy; arrays and lists of them are copied.
        static object Remap(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType())) {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0])) {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(Remap(e, map));
                return copy;
            }
            return v;
        }
    }

    public static class Time {
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        static float frameDelta;
        // Inside FixedUpdate deltaTime is the fixed step, as in the engine.
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : frameDelta;

        internal static void BeginFrame() {
            frameCount++;
            // Every frame advances by exactly FrameTime times timeScale, whereas Unity measures
            // the real time that elapsed, capped by maximumDeltaTime. At timeScale 1 a frame is
            // about 0.0167 s against the 0.02 s fixed step, so Frame runs FixedUpdate on five
            // frames out of every six.
            frameDelta = Engine.FrameTime * timeScale;
            time += frameDelta;
        }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameDelta = 0; }
    }
}
