// Stand-in for the Unity engine (UnityEngine): colliders, Physics.Raycast, LayerMask, Rigidbody.
// A collider is a box (center and size in its transform's space); a ray hits the nearest enabled
// collider on an active object whose layer is in the mask. A box that holds the origin is not hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider : Collider { }

    /// <summary>
    /// No mesh is involved: a MeshCollider is hit-tested as the same box as a BoxCollider, whereas
    /// Unity tests against the mesh itself.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored; nothing in this stub moves the body, unlike Unity's physics
        /// step.
        /// </summary>
        public Vector3 velocity { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
        };

        public static int NameToLayer(string layerName)
        {
            foreach (var pair in names) if (pair.Value == layerName) return pair.Key;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (GameObject go in Engine.objects)
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || !col.enabled) continue;
                    float? t = Intersect(col, origin, dir);
                    if (t.HasValue && t.Value <= best)
                    {
                        best = t.Value;
                        hitInfo = new RaycastHit { collider = col, point = origin + dir * t.Value, distance = t.Value };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Slab test in the box's own space; null when missed or when the origin is inside.</summary>
        static float? Intersect(Collider col, Vector3 origin, Vector3 dir)
        {
            Transform t = col.transform;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 o = inv * (origin - t.TransformPoint(col.center));
            Vector3 d = inv * dir;
            Vector3 half = col.size / 2f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
            if (Math.Abs(o.x) <= half.x && Math.Abs(o.y) <= half.y && Math.Abs(o.z) <= half.z) return null;
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > hs[i]) return null;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }
}
