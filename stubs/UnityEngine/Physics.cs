// Stand-in for the engine's 3D physics, with no physics engine: non-kinematic bodies fall under
// gravity and move by their velocity; colliders are boxes or spheres in world space (a mesh is its
// object's box); each fixed step compares overlaps and sends OnTrigger*/OnCollision* Enter, Stay
// and Exit. There is no collision response. Also the plain particle system and legacy Animation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112, FreezePosition = 14, FreezeAll = 126 }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true, detectCollisions = true, freezeRotation;
        public RigidbodyConstraints constraints;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / mass * Time.fixedDeltaTime; break;
            }
        }
        public override string HostState() { return "velocity " + velocity + (isKinematic ? ", kinematic" : "") + (useGravity ? "" : ", no gravity"); }
    }

    public abstract class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger;
        public PhysicMaterial material;
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal abstract Vector3 Center { get; }
        /// <summary>Half the size of the shape's box in world units.</summary>
        internal abstract Vector3 Extents { get; }
        internal virtual bool IsSphere { get { return false; } }
        internal Vector3 Scale { get { var s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
        /// <summary>
        /// The shape is always an axis-aligned box here. A box ignores its object's rotation, and
        /// for a SphereCollider the point is clamped to the sphere's bounding box, so it can lie
        /// outside the sphere. Unity returns a point on the rotated box or on the sphere.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            var c = Center; var e = Extents;
            return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
        }
        public override string HostState() { return Camera.Join(on ? "" : "disabled", isTrigger ? "trigger" : ""); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override Vector3 Extents { get { return Vector3.Scale(size, Scale) * 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override Vector3 Extents { get { var s = Scale; var r = radius * Math.Max(s.x, Math.Max(s.y, s.z)); return new Vector3(r, r, r); } }
        internal override bool IsSphere { get { return true; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static Physics() { Engine.Resetting += () => { contacts.Clear(); gravity = new Vector3(0, -9.81f, 0); }; }

        static IEnumerable<Collider> Live()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
        }

        internal static bool Overlaps(Collider a, Collider b)
        {
            if (a.IsSphere && b.IsSphere) { var r = a.Extents.x + b.Extents.x; return (a.Center - b.Center).sqrMagnitude <= r * r; }
            if (a.IsSphere || b.IsSphere)
            {
                var s = a.IsSphere ? a : b; var box = a.IsSphere ? b : a;
                return (box.ClosestPoint(s.Center) - s.Center).sqrMagnitude <= s.Extents.x * s.Extents.x;
            }
            Vector3 d = b.Center - a.Center, ea = a.Extents, eb = b.Extents;
            return Math.Abs(d.x) <= ea.x + eb.x && Math.Abs(d.y) <= ea.y + eb.y && Math.Abs(d.z) <= ea.z + eb.z;
        }

        /// <summary>One fixed step: move the bodies, then send the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            // Only gravity and velocity move a body in this stub: drag, angularVelocity and
            // freezeRotation have no effect, and rotation never changes, unlike in Unity's
            // physics.
            foreach (var body in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) body.velocity = new Vector3(0, body.velocity.y, body.velocity.z);
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) body.velocity = new Vector3(body.velocity.x, body.velocity.y, 0);
                if (body.velocity.sqrMagnitude > 0) body.transform.position += body.velocity * dt;
            }
            var live = Live().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var a = live[i]; var b = live[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    // Every pair with a rigidbody is tested, so a kinematic body also gets
                    // OnCollision messages against static or kinematic colliders, and
                    // detectCollisions is never read. Unity sends no collision messages for those
                    // pairs and skips bodies whose detectCollisions is false.
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Overlaps(a, b)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToArray()) Send(pair, "Exit");
            contacts.Clear();
            foreach (var p in now) contacts.Add(p);
        }

        static void Send((Collider, Collider) pair, string phase)
        {
            var (a, b) = pair;
            if (a.destroyed || b.destroyed) return;
            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendPhysics(a.gameObject, "OnTrigger" + phase, b);
                Engine.SendPhysics(b.gameObject, "OnTrigger" + phase, a);
            }
            else
            {
                var va = a.attachedRigidbody?.velocity ?? Vector3.zero; var vb = b.attachedRigidbody?.velocity ?? Vector3.zero;
                Engine.SendPhysics(a.gameObject, "OnCollision" + phase, new Collision { collider = b, relativeVelocity = vb - va });
                Engine.SendPhysics(b.gameObject, "OnCollision" + phase, new Collision { collider = a, relativeVelocity = va - vb });
            }
        }

    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }

        /// <summary>The settings of the system; changes made through a copy reach the system.</summary>
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get { return system.startColorValue; } set { system.startColorValue = value; } }
        }

        internal MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule { system = this }; } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public override string HostState() { return Camera.Join(isPlaying ? "playing" : "", "start color " + startColorValue.color); }
    }

    /// <summary>The legacy animation component: keeps the clip it plays.</summary>
    public class Animation : Behaviour
    {
        public string playing = "";
        /// <summary>
        /// Any clip name is accepted and true is returned, and Play() below changes nothing. Unity
        /// returns false when there is no clip to play, and its Play() starts the default clip.
        /// </summary>
        public bool Play(string clipName) { playing = clipName; return true; }
        public bool Play() { return true; }
        public void Stop() { playing = ""; }
        public override string HostState() { return Camera.Join(base.HostState(), playing != "" ? "playing " + playing : ""); }
    }
}
