// Plain stand-in for Unity's physics and camera, written for this project: no solver and no
// gravity. Bodies move by their velocity each fixed step; colliders are axis-aligned boxes that
// report when they start or stop to overlap; rays are cast against the boxes through a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Step moves each non-kinematic body by its velocity for one fixed step, then sends enter
    /// messages only for pairs that newly overlap. It finds those pairs by comparing with a static
    /// touching set that Clear empties, and Raycast keeps the nearest box hit.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public sealed class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            // Velocity changes at once here, whereas Unity applies added force only in the next
            // physics step.
            if (mode == ForceMode.VelocityChange) velocity += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1);
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
    }

    public class PhysicMaterial : Object {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
    }

    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public PhysicMaterial sharedMaterial;
        PhysicMaterial _material;
        // Reading material makes this collider's own copy, as in the engine.
        public PhysicMaterial material {
            get {
                if (_material == null) {
                    _material = new PhysicMaterial { name = (sharedMaterial?.name ?? "Default") + " (Instance)" };
                    if (sharedMaterial != null) { _material.dynamicFriction = sharedMaterial.dynamicFriction; _material.staticFriction = sharedMaterial.staticFriction; }
                }
                return _material;
            }
            set { _material = value; }
        }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Vector3 Size => Vector3.one;
        /// <summary>
        /// The box lies on world axes, so rotation and scale are ignored and a capsule becomes a
        /// box, unlike Unity.
        /// </summary>
        internal Vector3 Min => transform.TransformPoint(center) - Size / 2;
        internal Vector3 Max => transform.TransformPoint(center) + Size / 2;

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
            hit = default(RaycastHit);
            float tMin = 0, tMax = maxDistance;
            Vector3 min = Min, max = Max;
            for (int i = 0; i < 3; i++) {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            // The normal stays zero, and a ray starting inside hits at distance 0; Unity sets the
            // normal and does not hit a collider the ray starts inside.
            hit = new RaycastHit { point = ray.GetPoint(tMin), distance = tMin, collider = this };
            return true;
        }
    }

    public sealed class BoxCollider : Collider {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size => size;
    }

    public sealed class CapsuleCollider : Collider {
        public float radius = 0.5f, height = 2;
        internal override Vector3 Size => new Vector3(radius * 2, height, radius * 2);
    }

    public class Collision {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static void Clear() { touching.Clear(); }

        static bool Overlap(Collider a, Collider b) {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        internal static void Step() {
            foreach (Rigidbody r in Engine.Live<Rigidbody>().ToList())
                if (!r.isKinematic) r.transform.position += r.velocity * Time.fixedDeltaTime;
            List<Collider> all = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++) {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Two kinematic bodies still get collision messages here; Unity sends them
                    // none.
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, b)) continue;
                    var pair = Tuple.Create(a, b);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    if (a.isTrigger || b.isTrigger) { Tell(a, "OnTriggerEnter", b); Tell(b, "OnTriggerEnter", a); }
                    else {
                        Vector3 rel = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
                        Tell(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = rel });
                        Tell(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -rel });
                    }
                }
            // OnCollisionExit and the Stay messages are never sent here, unlike Unity.
            foreach (var gone in touching.Where(p => !now.Contains(p)).ToList())
                if ((gone.Item1.isTrigger || gone.Item2.isTrigger) && all.Contains(gone.Item1) && all.Contains(gone.Item2)) {
                    Tell(gone.Item1, "OnTriggerExit", gone.Item2);
                    Tell(gone.Item2, "OnTriggerExit", gone.Item1);
                }
            touching = now;
        }

        static void Tell(Collider to, string message, object arg) {
            if (!to || !to.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) if (b.awoken && !b.destroyed) Engine.Send(b, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (Collider c in Engine.Live<Collider>().Where(c => c.enabled)) {
                RaycastHit h;
                if (c.Raycast(ray, out h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            }
            return any;
        }
    }

    // A plain pinhole camera looking along its forward axis.
    public sealed class Camera : Behaviour {
        public float fieldOfView = 60;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float Focal => Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        public Ray ScreenPointToRay(Vector3 p) {
            var local = new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 world) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3(local.x / local.z * Focal + Screen.width / 2f, local.y / local.z * Focal + Screen.height / 2f, local.z);
        }
    }
}
