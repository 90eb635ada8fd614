// Stand-in for the Unity engine (not Unity's code): a small 2D physics step. Bodies with a circle
// collider move by their velocity (plus gravity); they bounce off box colliders and static circles,
// a non-trigger contact reflects the ball and sends OnCollisionEnter2D to both sides, a trigger
// sends OnTriggerEnter2D once per overlap. Disabled colliders and sleeping bodies take no part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only dynamic circle bodies move, and only against kinematic or body-less colliders, so two
    /// moving bodies never meet; Unity simulates every shape and body pair and also sends stay and
    /// exit messages, which this step never sends.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        internal bool sleeping;
        public void AddForce(Vector2 f) { velocity += f * (Player.FrameStep / mass); }
        public void Sleep() { sleeping = true; velocity = Vector2.zero; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center { get { var s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Vector2 normal;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 normal;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Wall" };
        public static int NameToLayer(string n) { return Array.IndexOf(names, n); }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is -981 on y, a hundred times Unity's default of -9.81.
        /// </summary>
        public static Vector2 gravity = new Vector2(0, -981f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Live(Collider2D c) { return c != null && c.isActiveAndEnabled; }

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var colliders = Player.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var bodies = colliders.OfType<CircleCollider2D>().Select(c => (c, b: c.GetComponent<Rigidbody2D>())).Where(p => p.b != null && !p.b.isKinematic).ToList();
            var statics = colliders.Where(c => { var b = c.GetComponent<Rigidbody2D>(); return b == null || b.isKinematic; }).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var (ball, body) in bodies)
            {
                if (!Live(ball) || body.sleeping) { foreach (var t in touching) if (t.Item1 == ball) now.Add(t); continue; }
                body.velocity += gravity * (body.gravityScale * dt);
                int n = Math.Max(1, (int)Math.Ceiling(body.velocity.magnitude * dt / 4f));
                for (int i = 0; i < n && Live(ball) && !body.sleeping; i++)
                {
                    ball.transform.position = (Vector3)((Vector2)ball.transform.position + body.velocity * (dt / n)) + new Vector3(0, 0, ball.transform.position.z);
                    foreach (var other in statics)
                    {
                        if (!Live(ball) || !Live(other) || other.gameObject == ball.gameObject) continue;
                        if (!Overlap(ball, other, out var normal, out var depth)) continue;
                        var key = (ball, other);
                        bool trigger = ball.isTrigger || other.isTrigger;
                        if (trigger)
                        {
                            bool fresh = !touching.Contains(key) && !now.Contains(key);
                            now.Add(key);
                            if (fresh) { Send(other.gameObject, "OnTriggerEnter2D", ball); Send(ball.gameObject, "OnTriggerEnter2D", other); }
                            continue;
                        }
                        float into = Vector2.Dot(body.velocity, normal);
                        ball.transform.position += (Vector3)(normal * depth);
                        if (into >= 0) continue;
                        // The velocity is mirrored in full, a perfectly elastic bounce, whereas
                        // Unity's default material has no bounciness.
                        body.velocity = body.velocity - normal * (2 * into);
                        Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = ball, rigidbody = body, normal = -normal });
                        Send(ball.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other, normal = normal });
                    }
                }
            }
            touching = now;
        }

        static void Send(GameObject g, string msg, object arg)
        {
            if (g.destroyed) return;
            // Only active and enabled scripts get the message; Unity also sends collision and
            // trigger messages to disabled MonoBehaviours.
            foreach (var m in g.GetComponents<MonoBehaviour>()) if (m.isActiveAndEnabled) Messages.Send(m, msg, arg);
        }

        static bool Overlap(CircleCollider2D ball, Collider2D other, out Vector2 normal, out float depth)
        {
            var c = ball.Center; float r = ball.WorldRadius;
            normal = Vector2.zero; depth = 0;
            if (other is BoxCollider2D box)
            {
                var bc = box.Center; var h = box.Half;
                var p = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
                var d = c - p;
                if (d.sqrMagnitude > r * r) return false;
                if (d.sqrMagnitude > 1e-8f) { normal = d.normalized; depth = r - d.magnitude; return true; }
                float dx = h.x - Math.Abs(c.x - bc.x), dy = h.y - Math.Abs(c.y - bc.y);
                if (dx < dy) { normal = new Vector2(c.x < bc.x ? -1 : 1, 0); depth = dx + r; }
                else { normal = new Vector2(0, c.y < bc.y ? -1 : 1); depth = dy + r; }
                return true;
            }
            if (other is CircleCollider2D oc)
            {
                var d = c - oc.Center; float rr = r + oc.WorldRadius;
                if (d.sqrMagnitude > rr * rr) return false;
                normal = d.sqrMagnitude > 1e-8f ? d.normalized : Vector2.up; depth = rr - d.magnitude;
                return true;
            }
            return false;
        }

        /// <summary>Casts a circle along a ray against box colliders on the mask's layers.</summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            var dir = direction.normalized;
            foreach (var box in Player.SceneObjects().Where(g => g.activeInHierarchy && ((1 << g.layer) & layerMask) != 0).SelectMany(g => g.GetComponents<BoxCollider2D>()))
            {
                // Triggers are skipped, whereas Unity's queries hit triggers by default.
                if (!box.enabled || box.isTrigger) continue;
                var c = box.Center; var h = box.Half + new Vector2(radius, radius);
                float tmin = 0, tmax = distance; Vector2 n = Vector2.zero; bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y, lo = (axis == 0 ? c.x : c.y) - (axis == 0 ? h.x : h.y), hi = (axis == 0 ? c.x : c.y) + (axis == 0 ? h.x : h.y);
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) hit = false; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    var nn = axis == 0 ? new Vector2(d > 0 ? -1 : 1, 0) : new Vector2(0, d > 0 ? -1 : 1);
                    if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                    if (t1 > tmin) { tmin = t1; n = nn; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) hit = false;
                }
                // A cast that starts inside a box's widened bounds leaves n at zero and reports no
                // hit, while Unity reports such an overlap at distance zero.
                if (hit && n != Vector2.zero && tmin < best.distance)
                    best = new RaycastHit2D { collider = box, distance = tmin, normal = n, point = origin + dir * tmin };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }
    }
}
