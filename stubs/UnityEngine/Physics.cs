// Stand-in for the Unity engine: colliders, raycasts with layer masks, rigid bodies and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool isEnabled = true;
        /** A trigger is hit by raycasts but takes part in no collision. */
        public bool isTrigger;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        internal bool Live { get { return isEnabled && !destroyed && gameObject.Live; } }
        internal virtual Vector3 Size { get { return Vector3.Scale(transform.lossyScale, new Vector3(1, 1, 1)); } }
        public Bounds bounds { get { return new Bounds(transform.position, Size); } }

        /** Distance along the ray to where it enters the collider, or a negative value for a miss. */
        internal virtual float Hit(Ray ray)
        {
            // Every collider but a sphere is hit here as a box of its lossyScale, so a
            // MeshCollider's mesh is ignored, unlike Unity, which casts against the mesh itself.
            Vector3 half = Vector3.Scale(Size, new Vector3(0.5f, 0.5f, 0.5f));
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-7f) { if (Math.Abs(os[i]) > hs[i]) return -1; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return -1;
            // A ray that starts inside the box hits at distance 0 here, unlike Unity, which does
            // not report colliders the ray starts inside.
            return near < 0 ? 0 : near;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Size { get { return Vector3.Scale(transform.lossyScale, size); } }
    }

    public sealed class MeshCollider : Collider { }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        internal override Vector3 Size { get { float d = 2 * WorldRadius; return new Vector3(d, d, d); } }
        internal override float Hit(Ray ray)
        {
            Vector3 oc = ray.origin - transform.position;
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            // A sphere works the same way: an origin inside it gives 0 here, not the miss that
            // Unity would give.
            if (t < 0) t = -b + (float)Math.Sqrt(disc) >= 0 ? 0 : -1;
            return t;
        }
    }

    public sealed class Rigidbody : Component
    {
        public float mass = 1;
        /// <summary>
        /// The body moves only by this velocity in Step, with no gravity or drag, unlike a Unity
        /// Rigidbody, which falls under gravity by default.
        /// </summary>
        internal Vector3 velocity;
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange ? force : force * (Time.fixedDeltaTime / mass); }
    }

    /// <summary>
    /// This enum lacks Unity's Impulse and Acceleration modes.
    /// </summary>
    public enum ForceMode { Force = 0, VelocityChange = 2 }

    public class Collision
    {
        internal GameObject other;
        public GameObject gameObject { get { return other; } }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        /** The project's layer table (its tag manager settings). */
        private static readonly string[] layers = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
            "AlienLayer", "AlienProjectile", "AsteroidLayer", "BackgroundCollider", "EzGui", "SatelliteLayer", "SatelliteProjectile" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }

        /** The project's collision matrix: a side's projectiles pass through that side, and the
            background and GUI layers take part in raycasts only. */
        internal static bool Collide(int a, int b)
        {
            string x = layers[a], y = layers[b];
            if (x == "BackgroundCollider" || y == "BackgroundCollider" || x == "EzGui" || y == "EzGui") return false;
            string[] satellites = { "SatelliteLayer", "SatelliteProjectile" }, aliens = { "AlienLayer", "AlienProjectile" };
            return !(satellites.Contains(x) && satellites.Contains(y)) && !(aliens.Contains(x) && aliens.Contains(y));
        }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        private static IEnumerable<RaycastHit> Hits(Ray ray, float distance, int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.Live && ((1 << g.layer) & layerMask) != 0))
                foreach (Collider c in go.components.OfType<Collider>().Where(c => c.Live))
                {
                    float t = c.Hit(ray);
                    if (t >= 0 && t <= distance) yield return new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
                }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = Hits(ray, distance, layerMask).OrderBy(h => h.distance).ToArray();
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
        {
            return Hits(new Ray(origin, direction), distance, layermask).ToArray();
        }

        private static bool Touch(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
                return Vector3.Distance(a.transform.position, b.transform.position) <= sa.WorldRadius + sb.WorldRadius;
            // Contact between any pair other than two spheres is tested on world-aligned bounds,
            // ignoring rotation, where Unity tests the real shapes.
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y && x.min.z <= y.max.z && x.max.z >= y.min.z;
        }

        /** Moves the rigid bodies one fixed step and sends OnCollisionEnter to both sides of a new contact. */
        internal static void Step(float dt)
        {
            List<Collider> colliders = Engine.SceneObjects().Where(g => g.Live).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live && !c.isTrigger).ToList();
            foreach (Rigidbody body in Engine.SceneObjects().Where(g => g.Live).SelectMany(g => g.components.OfType<Rigidbody>()))
                body.transform.position += body.velocity * dt;
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            foreach (Collider a in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (Collider b in colliders)
                {
                    if (a.gameObject == b.gameObject || !LayerMask.Collide(a.gameObject.layer, b.gameObject.layer) || !Touch(a, b)) continue;
                    Tuple<Collider, Collider> pair = a.GetHashCode() < b.GetHashCode() ? Tuple.Create(a, b) : Tuple.Create(b, a);
                    if (!now.Add(pair) || touching.Contains(pair)) continue;
                    Engine.Deliver(a.gameObject, "OnCollisionEnter", new Collision { other = b.gameObject });
                    Engine.Deliver(b.gameObject, "OnCollisionEnter", new Collision { other = a.gameObject });
                }
            touching = now;
        }
    }
}
