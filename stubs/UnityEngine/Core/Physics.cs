// Stand-in for Unity's colliders and Physics raycasts (UnityEngine): rays against collider world bounds, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger { get; set; }

        internal override void OnAttached()
        {
            EngineLoop.s_Colliders.Add(this);
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal virtual bool Intersect(Ray ray, out float distance)
        {
            return bounds.IntersectRay(ray, out distance);
        }

        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                Vector3 w = t.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return BoxBounds(transform, center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r)); }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            distance = 0f;
            if (disc < 0f) return false;
            float s = (float)Math.Sqrt(disc);
            float t = -b - s;
            if (t < 0f) t = -b + s;
            if (t < 0f) return false;
            distance = q <= 0f ? 0f : t;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in EngineLoop.s_Colliders)
            {
                if (c.m_Destroyed || !c.m_Enabled || (c.isTrigger && !queriesHitTriggers)) continue;
                GameObject go = c.m_GameObject;
                if (go.m_Asset || !go.activeInHierarchy || ((1 << go.m_Layer) & layerMask) == 0) continue;
                float d;
                if (!c.Intersect(ray, out d) || d > maxDistance) continue;
                Vector3 p = ray.GetPoint(d);
                hits.Add(new RaycastHit { collider = c, distance = d, point = p, normal = Normal(c, p, ray) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static Vector3 Normal(Collider c, Vector3 p, Ray ray)
        {
            if (c is SphereCollider) return (p - c.transform.TransformPoint(((SphereCollider)c).center)).normalized;
            Bounds b = c.bounds;
            Vector3 e = b.extents, d = p - b.center;
            float nx = e.x > 0f ? Math.Abs(d.x) / e.x : 0f, ny = e.y > 0f ? Math.Abs(d.y) / e.y : 0f, nz = e.z > 0f ? Math.Abs(d.z) / e.z : 0f;
            if (nx >= ny && nx >= nz) return new Vector3(Math.Sign(d.x), 0f, 0f);
            if (ny >= nz) return new Vector3(0f, Math.Sign(d.y), 0f);
            return new Vector3(0f, 0f, Math.Sign(d.z));
        }
    }
}
