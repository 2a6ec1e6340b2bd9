// Stand-in for Unity's 2D physics: colliders (box, circle, capsule, polygon) as their world
// bounds, Rigidbody2D, the Physics2D queries with layer masks, and, each fixed step, the contact
// messages OnCollisionEnter2D/Stay2D/Exit2D and OnTriggerEnter2D/Exit2D for pairs that begin, go on
// or stop touching, at least one of them with a Rigidbody2D. Dynamic bodies fall with gravity and
// stop on colliders that have no body; the game moves its roles itself.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Bounds, which is a 3D box with a center and extents, this one holds only a 2D
    /// min and max corner.
    /// </summary>
    public struct Bounds
    {
        public Vector2 min, max;
        public Bounds(Vector2 min, Vector2 max) { this.min = min; this.max = max; }
        internal bool Overlaps(Bounds o, float skin) =>
            min.x < o.max.x + skin && o.min.x < max.x + skin && min.y < o.max.y + skin && o.min.y < max.y + skin;
        internal Vector2 Closest(Vector2 p) => new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
        public Bounds bounds
        {
            get
            {
                var (min, max) = Shape();
                var corners = new[] { min, max, new Vector2(min.x, max.y), new Vector2(max.x, min.y) }
                    .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToList();
                return new Bounds(new Vector2(corners.Min(p => p.x), corners.Min(p => p.y)), new Vector2(corners.Max(p => p.x), corners.Max(p => p.y)));
            }
        }
        /// <summary>The shape's local corners, before the offset.</summary>
        internal abstract (Vector2 min, Vector2 max) Shape();
        /// <summary>
        /// Unity gives the nearest point on the collider's true shape, but this stub clamps to the
        /// axis-aligned bounds, so for a circle the answer can be a box corner outside the circle.
        /// </summary>
        public Vector2 ClosestPoint(Vector2 position) => bounds.Closest(position);
        internal bool Live => isActiveAndEnabled && !destroyed;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override (Vector2, Vector2) Shape() => (size / -2, size / 2);
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// A capsule is treated as its full box, without the rounded ends that Unity's capsule has.
        /// </summary>
        internal override (Vector2, Vector2) Shape() => (size / -2, size / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override (Vector2, Vector2) Shape() => (new Vector2(-radius, -radius), new Vector2(radius, radius));
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override (Vector2, Vector2) Shape() =>
            (new Vector2(points.Min(p => p.x), points.Min(p => p.y)), new Vector2(points.Max(p => p.x), points.Max(p => p.y)));
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
        public Vector2 velocity;
        /// <summary>A force over one fixed step on a body of mass 1, as ForceMode2D.Force; a kinematic or static body ignores it.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            if (bodyType == RigidbodyType2D.Dynamic) Physics2D.PushOut(this);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed here, while in Unity it can be set and only starts at this value.
        /// </summary>
        public static Vector2 gravity => new Vector2(0, -9.81f);
        const float Skin = 0.01f;
        static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>
        /// Only enabled is checked, so a collider on an inactive GameObject still turns up in
        /// queries and contacts, where Unity would skip it.
        /// </summary>
        static IEnumerable<Collider2D> All(int mask) =>
            Engine.FindAll(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in All(layerMask))
            {
                var b = c.bounds;
                float near = 0, far = distance;
                bool miss = false;
                foreach (var axis in new[] { 0, 1 })
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(d) < 1e-8f) { miss |= o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!miss && near <= far) hits.Add(new RaycastHit2D { collider = c, distance = near, point = origin + dir * near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~0) =>
            All(layerMask).Where(c => Vector2.Distance(c.bounds.Closest(point), point) <= radius).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = ~0) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = ~0)
        {
            var area = new Bounds(new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y)), new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y)));
            return All(layerMask).Where(c => c.bounds.Overlaps(area, 0)).ToArray();
        }

        /// <summary>A dynamic body leaves the colliders without a body that it sank into, by the shortest way.</summary>
        internal static void PushOut(Rigidbody2D body)
        {
            foreach (var mine in body.GetComponents<Collider2D>().Where(c => c.Live && !c.isTrigger))
                foreach (var other in All(~0).Where(c => !c.isTrigger && c.attachedRigidbody == null))
                {
                    Bounds a = mine.bounds, b = other.bounds;
                    if (!a.Overlaps(b, -Skin)) continue;
                    float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
                    float least = new[] { left, right, down, up }.Min();
                    var v = body.velocity;
                    if (least == up) { body.transform.position += new Vector3(0, up); if (v.y < 0) v.y = 0; }
                    else if (least == down) { body.transform.position -= new Vector3(0, down); if (v.y > 0) v.y = 0; }
                    else if (least == left) { body.transform.position -= new Vector3(left, 0); v.x = 0; }
                    else { body.transform.position += new Vector3(right, 0); v.x = 0; }
                    body.velocity = v;
                }
        }

        /// <summary>One fixed step: bodies move, then contacts are compared with the last step's.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Engine.FindAll(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList()) body.Step(dt);
            var colliders = All(~0).Select(c => (c, box: c.bounds, body: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // By default Unity sends no collision messages between two kinematic bodies,
                    // or between a kinematic body and a collider with no body, but this stub sends
                    // them for any pair with at least one body.
                    if (a.body == null && b.body == null || a.body != null && a.body == b.body) continue;
                    if (a.box.Overlaps(b.box, Skin)) now[(a.c, b.c)] = a.c.isTrigger || b.c.isTrigger;
                }
            foreach (var (pair, trigger) in now)
            {
                bool was = touching.ContainsKey(pair);
                // No OnTriggerStay2D is ever sent, unlike Unity, which sends it on each step that
                // a trigger pair keeps touching.
                if (!trigger) Send(pair, false, was ? "OnCollisionStay2D" : "OnCollisionEnter2D");
                else if (!was) Send(pair, true, "OnTriggerEnter2D");
            }
            foreach (var (pair, trigger) in touching.Where(p => !now.ContainsKey(p.Key)).ToList())
                Send(pair, trigger, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            touching.Clear();
            foreach (var p in now) touching[p.Key] = p.Value;
        }

        static void Send((Collider2D a, Collider2D b) pair, bool trigger, string message)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                if (self.destroyed || !self.gameObject.activeInHierarchy) continue;
                object arg = trigger ? other : new Collision2D { collider = other };
                Engine.SendMessage(self.gameObject, message, arg);
                var body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject) Engine.SendMessage(body.gameObject, message, arg);
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
