// Stand-in for Unity's 2D physics. Not Unity: a Rigidbody2D moves its transform by its velocity each
// fixed step (gravity, forces and torque by plain integration); box and circle colliders on active
// objects are tested for overlap, and OnTriggerEnter2D/Stay2D/Exit2D go to both sides of a pair
// where one side has a Rigidbody2D, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Impulse exists here; Unity also has Force, which is the default mode of AddForce and
    /// AddTorque.
    /// </summary>
    public enum ForceMode2D { Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime; }
        public void AddRelativeForce(Vector2 force, ForceMode2D mode) { AddForce(transform.TransformDirection(force), mode); }
        /// <summary>
        /// The torque is divided by mass here, where Unity divides by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode) { angularVelocity += (mode == ForceMode2D.Impulse ? torque : torque * Time.fixedDeltaTime) / mass * Mathf.Rad2Deg; }

        internal void Integrate(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
                if (drag > 0) velocity *= Mathf.Clamp01(1 - drag * dt);
                if (angularDrag > 0) angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
            }
            var p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (!freezeRotation && angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt, Space.World);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center() { return transform.TransformPoint(new Vector3(offset.x, offset.y, 0)); }
        internal virtual Vector2 Extents() { return Vector2.zero; }
        /// <summary>
        /// Boxes are compared as world-space rectangles centred on Center with half-sizes from
        /// Extents, ignoring rotation; Unity's box colliders rotate with their transform.
        /// </summary>
        internal virtual bool Overlaps(Collider2D other)
        {
            Vector2 a = Center(), b = other.Center(), ea = Extents(), eb = other.Extents();
            return Mathf.Abs(a.x - b.x) <= ea.x + eb.x && Mathf.Abs(a.y - b.y) <= ea.y + eb.y;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Extents() { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2); }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius() { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        internal override Vector2 Extents() { float r = WorldRadius(); return new Vector2(r, r); }
        internal override bool Overlaps(Collider2D other)
        {
            // Against a box, the circle is tested as a square of side 2r through the box test, so
            // corners can count as touching where Unity's exact test would not.
            if (!(other is CircleCollider2D c)) return other.Overlaps(this);
            float r = WorldRadius() + c.WorldRadius();
            return (Center() - c.Center()).sqrMagnitude <= r * r;
        }
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        private static readonly bool[,] _ignored = new bool[32, 32];
        /// <summary>
        /// Nothing here sets this table, so it always gives false; in Unity,
        /// Physics2D.IgnoreLayerCollision marks pairs of layers.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int a, int b) { return _ignored[a, b]; }
        internal static void Reset() { Array.Clear(_ignored, 0, _ignored.Length); gravity = new Vector2(0, -9.81f); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    /// <summary>3D physics: the game has no 3D colliders, so a ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
    }

    internal static class Physics2DWorld
    {
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { _touching.Clear(); Physics2D.Reset(); }

        internal static void Step(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Integrate(dt);
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).OrderBy(c => c.Center().x - c.Extents().x).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                var a = colliders[i];
                float maxX = a.Center().x + a.Extents().x;
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var b = colliders[j];
                    if (b.Center().x - b.Extents().x > maxX) break;
                    if (!Interacts(a, b) || !a.Overlaps(b)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                }
            }
            var before = _touching;
            _touching = now;
            foreach (var pair in now)
                Send(pair, before.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in before)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) Send(pair, "Exit");
        }

        private static bool Interacts(Collider2D a, Collider2D b)
        {
            var ra = a.attachedRigidbody;
            var rb = b.attachedRigidbody;
            // Neither simulated nor bodyType is checked here, so Kinematic, Static or unsimulated
            // bodies still get collision messages, which Unity withholds by default.
            if (ra == null && rb == null || ra != null && ra == rb) return false;
            return !Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        private static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            SendTo(pair.a, pair.b, phase, trigger);
            SendTo(pair.b, pair.a, phase, trigger);
        }

        private static void SendTo(Collider2D self, Collider2D other, string phase, bool trigger)
        {
            if (self == null || other == null) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Engine.CallMessage(mb, message, arg, true);
        }
    }
}
