// Plain stand-in for Unity's Transform and RectTransform, written for this project: a parent/child
// hierarchy with positions and rotations through the parents (no scale).
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Positions and rotations are local and are composed up the parent chain on each read.
    /// SetParent keeps both parents' child lists and Engine's activation state in step with the
    /// move.
    /// </summary>
    public class Transform : Component {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// This matches direct children by name only; Unity's Find also takes slash-separated paths
        /// such as "a/b".
        /// </summary>
        public Transform Find(string n) {
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }

        public Vector3 position {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }
        public Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(rotation) * (p - position); }

        public void SetParent(Transform p, bool worldPositionStays = true) {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Engine.Reparent(gameObject, p);
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
            }
            if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
        }
    }

    // A UI element's rect: its size is sizeDelta; offsets are kept as given.
    public sealed class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 offsetMin, offsetMax;
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
