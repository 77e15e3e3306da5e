// Plain stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, coroutines), written for this project so its scripts run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Gives the game's scripts Unity's object model without the engine, keeping state and handing
    /// the real work of registering, cloning, destroying, activating, finding and stepping
    /// coroutines to Engine. A destroyed Object compares equal to null and converts to false. Each
    /// GameObject puts its Transform (a RectTransform if that type is asked for) into its component
    /// list ahead of any other component.
    /// </summary>
    public class Object {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        // The engine's rule: a destroyed object equals null and is false.
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && Dead(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Uses the short type name, so a light named "Sun" gives "Sun (Light)"; Unity gives the
        /// full name, "Sun (UnityEngine.Light)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Engine.Clone(original, position, rotation);
        }
        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

        public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj) { Engine.KeepOnLoad(obj); }

        public static T FindObjectOfType<T>() where T : Object { return Engine.Live<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return Engine.Live<Object>().FirstOrDefault(type.IsInstanceOfType); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live<T>().ToArray(); }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal SceneData scene; // set on root objects only
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            Engine.Adopt(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy && !was) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (Engine.IsLive(this) && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        // Children are searched whether active or not (see the README).
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Engine.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray(); }
        public T GetComponentInParent<T>() {
            for (Transform t = transform; t != null; t = t.parent) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.LiveObjects().Where(g => g.tag == tag).ToArray();
        }
        public static GameObject Find(string name) { return Engine.LiveObjects().FirstOrDefault(g => g.name == name); }
    }

    public class Component : Object {
        internal GameObject go;
        internal bool awoken, started, running;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component {
        bool _enabled = true;
        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => running;
    }

    public class MonoBehaviour : Behaviour {
        /// <summary>
        /// This stub registers and runs the routine even when the object is inactive or destroyed,
        /// unlike Unity, which logs an error and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public void StopCoroutine(IEnumerator routine) {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine)) c.done = true;
        }
        public void StopAllCoroutines() {
            foreach (Coroutine c in Engine.coroutines.Where(c => ReferenceEquals(c.owner, this))) c.done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
}
