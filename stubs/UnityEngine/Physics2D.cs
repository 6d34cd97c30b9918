// Stand-in for the engine's 2D physics, with no physics engine: non-kinematic bodies fall under
// gravity and move by their velocity; colliders are boxes or circles in world space; each fixed
// step compares overlaps and sends OnTrigger*/OnCollision* Enter, Stay and Exit; Raycast and
// OverlapPoint test the same shapes. The one collision response: a dynamic body falling onto a
// static or kinematic solid comes to rest on its top.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float drag, angularDrag;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic || mass <= 0) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
        public override string HostState() { return "velocity " + velocity + (bodyType != RigidbodyType2D.Dynamic ? ", " + bodyType.ToString().ToLowerInvariant() : ""); }
    }

    public class PhysicsMaterial2D : Object { public float friction = 0.4f, bounciness; }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal Vector2 Scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        /// <summary>Half the size of the shape's box in world units.</summary>
        internal abstract Vector2 Extents { get; }
        internal virtual bool IsCircle { get { return false; } }
        internal float Radius { get { return Extents.x; } }

        public bool OverlapPoint(Vector2 p) { return Physics2D.Contains(this, p); }
        /// <summary>
        /// Tests the shapes as they are now, unlike Unity, where IsTouching reports contacts from
        /// the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) { return Physics2D.Overlaps(this, other); }
        public override string HostState() { return Camera.Join(base.HostState(), isTrigger ? "trigger" : ""); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box stays axis-aligned here whatever the object's rotation, while Unity rotates a
        /// BoxCollider2D with its transform. Overlaps, OverlapPoint and Raycast all use this
        /// unrotated box.
        /// </summary>
        internal override Vector2 Extents { get { return Vector2.Scale(size, Scale) * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Extents { get { var r = radius * Math.Max(Scale.x, Scale.y); return new Vector2(r, r); } }
        internal override bool IsCircle { get { return true; } }
    }

    /// <summary>Points are kept; the shape is their bounding box.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };
        internal override Vector2 Extents
        {
            get
            {
                // The box is symmetric about the collider's center and reaches the farthest point
                // on each axis. For points (0,0) and (2,1) it spans -2 to 2 and -1 to 1 around the
                // center, whereas Unity tests the polygon itself.
                float w = points.Max(p => Math.Abs(p.x)), h = points.Max(p => Math.Abs(p.y));
                return Vector2.Scale(new Vector2(w, h), Scale);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
        public bool enabled { get { return true; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>Names a layer (the project's layer settings); returns its number.</summary>
        public static int Define(string name)
        {
            var i = names.IndexOf(name);
            if (i >= 0) return i;
            while (names.Count < 8) names.Add("");
            names.Add(name);
            return names.Count - 1;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { contacts.Clear(); gravity = new Vector2(0, -9.81f); }


        internal static IEnumerable<Collider2D> Live()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();
        }

        internal static bool Contains(Collider2D c, Vector2 p)
        {
            var d = p - c.Center;
            if (c.IsCircle) return d.sqrMagnitude <= c.Radius * c.Radius;
            var e = c.Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            var d = b.Center - a.Center;
            if (a.IsCircle && b.IsCircle) { var r = a.Radius + b.Radius; return d.sqrMagnitude <= r * r; }
            if (a.IsCircle || b.IsCircle)
            {
                var circle = a.IsCircle ? a : b; var box = a.IsCircle ? b : a;
                var e = box.Extents; var c = circle.Center - box.Center;
                var closest = new Vector2(Mathf.Clamp(c.x, -e.x, e.x), Mathf.Clamp(c.y, -e.y, e.y));
                return (c - closest).sqrMagnitude <= circle.Radius * circle.Radius;
            }
            var ea = a.Extents; var eb = b.Extents;
            return Math.Abs(d.x) <= ea.x + eb.x && Math.Abs(d.y) <= ea.y + eb.y;
        }

        /// <summary>One fixed step: move the bodies, land the falling ones, then send the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var moved = new Dictionary<Rigidbody2D, float>();
            foreach (var body in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray())
            {
                moved[body] = body.transform.position.y;
                if (!body.simulated || body.bodyType == RigidbodyType2D.Static) continue;
                // Drag, angular drag and rotation are not simulated in this stub, unlike in
                // Unity's 2D physics.
                if (body.bodyType == RigidbodyType2D.Dynamic) body.velocity += gravity * body.gravityScale * dt;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) body.velocity = new Vector2(0, body.velocity.y);
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) body.velocity = new Vector2(body.velocity.x, 0);
                if (body.velocity.sqrMagnitude > 0) body.transform.position += (Vector3)(body.velocity * dt);
            }
            var live = Live().ToArray();
            Land(moved, live);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var a = live[i]; var b = live[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    // A kinematic body is paired with static colliders and other kinematic bodies
                    // here, so they get OnCollision2D messages. By default, Unity gives kinematic
                    // bodies contacts only with dynamic ones.
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if ((ra != null && !ra.simulated) || (rb != null && !rb.simulated)) continue;
                    if (Overlaps(a, b)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToArray()) Send(pair, "Exit");
            contacts.Clear();
            foreach (var p in now) contacts.Add(p);
        }

        /// <summary>The one collision response: a dynamic body falling onto a solid that is static or
        /// kinematic comes to rest on its top.</summary>
        static void Land(Dictionary<Rigidbody2D, float> startY, Collider2D[] live)
        {
            foreach (var kv in startY)
            {
                var body = kv.Key;
                if (body.destroyed || body.bodyType != RigidbodyType2D.Dynamic || !body.simulated || body.velocity.y > 0) continue;
                var rise = body.transform.position.y - kv.Value;
                foreach (var c in live.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (var solid in live)
                    {
                        if (solid.isTrigger || solid == c) continue;
                        var rb = solid.attachedRigidbody;
                        if (rb != null && rb.bodyType == RigidbodyType2D.Dynamic) continue;
                        if (!Overlaps(c, solid)) continue;
                        float top = solid.Center.y + solid.Extents.y, bottom = c.Center.y - c.Extents.y;
                        if (bottom - rise < top - 1e-3f) continue;
                        body.transform.position += new Vector3(0, top - bottom, 0);
                        body.velocity = new Vector2(body.velocity.x, 0);
                    }
            }
        }

        static void Send((Collider2D, Collider2D) pair, string phase)
        {
            var (a, b) = pair;
            if (a.destroyed || b.destroyed) return;
            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendPhysics(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.SendPhysics(b.gameObject, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                var va = a.attachedRigidbody?.velocity ?? Vector2.zero; var vb = b.attachedRigidbody?.velocity ?? Vector2.zero;
                Engine.SendPhysics(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a, relativeVelocity = vb - va });
                Engine.SendPhysics(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b, relativeVelocity = va - vb });
            }
        }

        static bool InMask(Collider2D c, int mask) { return ((1 << c.gameObject.layer) & mask) != 0 && (queriesHitTriggers || !c.isTrigger); }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return Live().FirstOrDefault(c => InMask(c, layerMask) && Contains(c, point)); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live())
            {
                if (!InMask(c, layerMask)) continue;
                var t = RayHit(c, origin, dir);
                // The normal is always the reverse of the ray here, whereas Unity gives the
                // surface normal at the hit point.
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t, fraction = float.IsInfinity(distance) ? 0 : t / distance, normal = -dir });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Distance along the ray to the shape, 0 from inside, -1 for a miss.</summary>
        static float RayHit(Collider2D c, Vector2 o, Vector2 d)
        {
            if (Contains(c, o)) return queriesStartInColliders ? 0 : -1;
            if (c.IsCircle)
            {
                var m = o - c.Center; float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - c.Radius * c.Radius;
                var disc = b * b - cc;
                if (disc < 0) return -1;
                var t = -b - (float)Math.Sqrt(disc);
                return t < 0 ? -1 : t;
            }
            var e = c.Extents; var ctr = c.Center;
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = (i == 0 ? ctr.x : ctr.y) - (i == 0 ? e.x : e.y), hi = (i == 0 ? ctr.x : ctr.y) + (i == 0 ? e.x : e.y);
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }
}
