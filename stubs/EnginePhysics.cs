// Stand-in for the Unity engine's 2D physics (Rigidbody2D, the 2D colliders, HingeJoint2D, Collision2D,
// RaycastHit2D), done plainly: bodies move by their velocity each fixed step, forces change the
// velocity, no gravity and no collision response; overlapping bounds send the collision and trigger
// messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct ContactFilter2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public float distance;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal Vector2? moveTo;

        /// <summary>A force changes a dynamic body's velocity by force / mass over one fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// The position is ignored, so the body gets no torque or spin, unlike Unity, where a force
        /// applied away from the centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);

        /// <summary>Moves the body there at the next fixed step.</summary>
        public void MovePosition(Vector2 position) => moveTo = position;

        /// <summary>Sweeps this body's colliders along the direction for the distance; hits nearest first.</summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            // The contact filter is ignored and every shape is swept as its world bounding box,
            // whereas Unity's Rigidbody2D.Cast applies the filter and sweeps the actual collider
            // shapes.
            var move = direction.normalized * distance;
            var hits = new Dictionary<Collider2D, float>();
            var all = Physics2D.LiveColliders().ToList();
            foreach (var own in all.Where(c => c.attachedRigidbody == this))
            {
                own.GetBounds(out var amin, out var amax);
                foreach (var other in all.Where(c => c.attachedRigidbody != this && !c.isTrigger))
                {
                    other.GetBounds(out var bmin, out var bmax);
                    float enter = 0, exit = 1;
                    if (Slab(amin.x, amax.x, bmin.x, bmax.x, move.x, ref enter, ref exit) && Slab(amin.y, amax.y, bmin.y, bmax.y, move.y, ref enter, ref exit) && enter <= exit)
                        hits[other] = Math.Min(enter * distance, hits.TryGetValue(other, out var d) ? d : float.MaxValue);
                }
            }
            var sorted = hits.OrderBy(h => h.Value).Take(results.Length).ToArray();
            for (int i = 0; i < sorted.Length; i++)
                results[i] = new RaycastHit2D { collider = sorted[i].Key, rigidbody = sorted[i].Key.attachedRigidbody, distance = sorted[i].Value };
            return sorted.Length;
        }

        /// <summary>Narrows [enter, exit], the share of the move during which the two spans overlap on one axis.</summary>
        private static bool Slab(float amin, float amax, float bmin, float bmax, float d, ref float enter, ref float exit)
        {
            if (Math.Abs(d) < 1e-6f) return amax >= bmin && amin <= bmax;
            float t0 = (bmin - amax) / d, t1 = (bmax - amin) / d;
            enter = Math.Max(enter, Math.Min(t0, t1));
            exit = Math.Min(exit, Math.Max(t0, t1));
            return true;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        private static int count;
        internal readonly int id = ++count;
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body && body) return body;
                return null;
            }
        }

        protected abstract IEnumerable<Vector2> LocalPoints();

        /// <summary>World-space bounding box.</summary>
        internal virtual void GetBounds(out Vector2 min, out Vector2 max)
        {
            var points = LocalPoints().Select(p => (Vector2)transform.TransformPoint(p + offset)).ToList();
            if (points.Count == 0) points.Add(new Vector2(float.NaN, float.NaN));
            min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
            max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override IEnumerable<Vector2> LocalPoints()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override IEnumerable<Vector2> LocalPoints() => new Vector2[0];
        internal override void GetBounds(out Vector2 min, out Vector2 max)
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 c = transform.TransformPoint(offset);
            min = c - new Vector2(r, r);
            max = c + new Vector2(r, r);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[][] paths = { new Vector2[0] };
        public int pathCount { get => paths.Length; set => Array.Resize(ref paths, value); }
        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
        public void SetPath(int index, Vector2[] path) => paths[index] = (Vector2[])path.Clone();
        protected override IEnumerable<Vector2> LocalPoints() => paths.SelectMany(p => p);
    }

    public class HingeJoint2D : Behaviour
    {
        /// <summary>
        /// Nothing reads these fields, so the joint holds no bodies together, unlike Unity's
        /// HingeJoint2D, which keeps the two anchors joined while letting the bodies turn.
        /// </summary>
        public Rigidbody2D connectedBody;
        public Vector2 connectedAnchor;
    }

    /// <summary>The fixed step: moves the bodies, then sends the messages of contacts that begin or end.</summary>
    internal static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> LiveColliders() =>
            Host.LiveObjects.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => !c.destroyed && c.enabled);

        internal static void Step()
        {
            foreach (var body in Host.LiveObjects.SelectMany(go => go.components.OfType<Rigidbody2D>()).ToArray())
            {
                var p = body.transform.position;
                if (body.moveTo is Vector2 to) body.transform.position = new Vector3(to.x, to.y, p.z);
                else if (body.bodyType != RigidbodyType2D.Static) body.transform.position = p + (Vector3)(body.velocity * Time.fixedDeltaTime);
                body.moveTo = null;
            }
            var colliders = LiveColliders().OrderBy(c => c.id).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Meet(colliders[i], colliders[j]) && Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            var old = contacts;
            contacts = now;
            foreach (var (a, b) in now.Where(p => !old.Contains(p)).ToArray())
            {
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
                else { Send(a, "OnCollisionEnter2D", Collide(a, b)); Send(b, "OnCollisionEnter2D", Collide(b, a)); }
            }
            // Only trigger pairs get an exit message here: colliding pairs that separate send no
            // OnCollisionExit2D, and no Stay messages are sent at all, unlike Unity, which sends
            // both.
            foreach (var (a, b) in old.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToArray())
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
        }

        /// <summary>Two colliders of one body, or two with no body at all, never meet.</summary>
        private static bool Meet(Collider2D a, Collider2D b)
        {
            var ra = a.attachedRigidbody;
            var rb = b.attachedRigidbody;
            return (ra || rb) && ra != rb;
        }

        /// <summary>
        /// Compares world bounding boxes, so a rotated box, a circle or a polygon counts as
        /// touching another wherever their boxes overlap, where Unity tests the actual shapes.
        /// </summary>
        private static bool Overlap(Collider2D a, Collider2D b)
        {
            a.GetBounds(out var amin, out var amax);
            b.GetBounds(out var bmin, out var bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
        }

        /// <summary>The contact as self sees it: the point in the overlap, the normal from the other toward self.</summary>
        private static Collision2D Collide(Collider2D self, Collider2D other)
        {
            self.GetBounds(out var amin, out var amax);
            other.GetBounds(out var bmin, out var bmax);
            var lo = new Vector2(Math.Max(amin.x, bmin.x), Math.Max(amin.y, bmin.y));
            var hi = new Vector2(Math.Min(amax.x, bmax.x), Math.Min(amax.y, bmax.y));
            var d = (amin + amax) / 2 - (bmin + bmax) / 2;
            var normal = hi.x - lo.x < hi.y - lo.y ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
            Rigidbody2D mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            return new Collision2D
            {
                gameObject = theirs ? theirs.gameObject : other.gameObject,
                collider = other,
                rigidbody = theirs,
                relativeVelocity = (theirs ? theirs.velocity : Vector2.zero) - (mine ? mine.velocity : Vector2.zero),
                contacts = new[] { new ContactPoint2D { point = (lo + hi) / 2, normal = normal } }
            };
        }

        /// <summary>Each message goes to the collider's object and to its body's object.</summary>
        private static void Send(Collider2D c, string message, object arg)
        {
            var body = c.attachedRigidbody;
            foreach (var go in new[] { c.gameObject, body ? body.gameObject : null }.Where(g => g != null).Distinct())
                foreach (var m in go.components.OfType<MonoBehaviour>().ToArray())
                    if (go.Live && !m.destroyed) Host.Call(m, message, arg);
        }
    }
}
