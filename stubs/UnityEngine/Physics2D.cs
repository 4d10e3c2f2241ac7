// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D integration, collider shapes in world space, trigger and
// collision messages from overlapping shapes, a dynamic body stopped at a solid collider (no other contact solving), raycasts,
// layers as names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, drag, angularDrag = 0.05f, gravityScale = 1, mass = 1;
        public RigidbodyType2D bodyType;
        Vector2 force;
        float torque;
        // rotational inertia from the body's collider (a 0.5 circle when it has none)
        float Inertia()
        {
            Collider2D c = go.GetComponent<Collider2D>();
            Vector3 s = transform.lossyScale;
            if (c is BoxCollider2D b) { float w = b.size.x * s.x, h = b.size.y * s.y; return mass * (w * w + h * h) / 12 + mass * b.offset.sqrMagnitude; }
            // Only one collider on the body's own object is used here, and a polygon, an edge or
            // no collider counts as a circle of radius 0.5; Unity derives inertia from the actual
            // shapes of all colliders attached to the body.
            float r = c is CircleCollider2D k ? k.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) : 0.5f;
            return mass * r * r / 2;
        }
        public void AddTorque(float t) => torque += t;
        public void AddForce(Vector2 f) => force += f;

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { force = Vector2.zero; torque = 0; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + (mass > 0 ? force / mass : Vector2.zero)) * dt;
                velocity *= 1f / (1f + dt * drag);
                float inertia = Inertia();
                if (inertia > 0) angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            force = Vector2.zero;
            torque = 0;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (angularVelocity != 0) transform.localRotation *= Quaternion.Euler(0, 0, angularVelocity * dt);
        }
    }

    // a collider's world shape: a circle, or a polyline (closed for boxes and polygons)
    internal class Shape
    {
        public bool circle, closed;
        public Vector2 c; public float r;
        public Vector2[] pts;
        Vector2 lo, hi; bool boxed;
        public bool MayTouch(Shape o)
        {
            Box(); o.Box();
            return lo.x <= o.hi.x && hi.x >= o.lo.x && lo.y <= o.hi.y && hi.y >= o.lo.y;
        }
        void Box()
        {
            if (boxed) return;
            boxed = true;
            if (circle) { lo = c - new Vector2(r, r); hi = c + new Vector2(r, r); return; }
            lo = hi = pts[0];
            foreach (Vector2 p in pts) { lo = Vector2.Min(lo, p); hi = Vector2.Max(hi, p); }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => go.GetComponentInParent<Rigidbody2D>();
        internal abstract Shape WorldShape();
        public Bounds bounds
        {
            get
            {
                Shape s = WorldShape();
                if (s.circle) return new Bounds(s.c, new Vector3(s.r * 2, s.r * 2, 0));
                var b = new Bounds(s.pts[0], Vector3.zero);
                foreach (Vector2 p in s.pts) b.Encapsulate(p);
                return b;
            }
        }
        protected Vector2 W(Vector2 local) => transform.TransformPoint(local + offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Shape WorldShape()
        {
            float x = size.x / 2, y = size.y / 2;
            return new Shape { closed = true, pts = new[] { W(new Vector2(-x, -y)), W(new Vector2(x, -y)), W(new Vector2(x, y)), W(new Vector2(-x, y)) } };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return new Shape { circle = true, c = W(Vector2.zero), r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Shape WorldShape() => new Shape { closed = true, pts = Array.ConvertAll(points, W) };
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Shape WorldShape() => new Shape { pts = Array.ConvertAll(points, W) };
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            // A name that is not yet known becomes a new layer here, numbered from 8 upward, and
            // GetMask does the same, while Unity's NameToLayer returns -1 for a layer the project
            // does not define.
            if (names.Count < 8) names.AddRange(new string[8 - names.Count]);
            names.Add(layerName);
            return names.Count - 1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();   // the project's layer collision matrix

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var k = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
        }
        static bool Ignored(Collider2D a, Collider2D b)
            => ignoredLayers.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)));

        static List<Collider2D> Colliders()
        {
            var l = new List<Collider2D>();
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree())
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components)
                            if (c is Collider2D col && col.enabled) l.Add(col);
            return l;
        }

        internal static void Step(float dt)
        {
            // moving bodies changes no collider's active state: one list serves the blocking and the contacts
            var cols = Colliders();
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var solids = new List<Collider2D>();
            for (int i = 0; i < cols.Count; i++) if (!cols[i].isTrigger && !Dynamic(bodies[i])) solids.Add(cols[i]);
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree())
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components.ToArray())
                            if (c is Rigidbody2D rb)
                            {
                                Vector3 from = rb.transform.position;
                                rb.Step(dt);
                                if (Dynamic(rb)) Block(rb, from, solids);
                            }
            var shapes = cols.ConvertAll(c => c.WorldShape());
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb || Ignored(a, b)) continue;
                    if (!a.isTrigger && !b.isTrigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!shapes[i].MayTouch(shapes[j]) || !Overlap(shapes[i], shapes[j])) continue;
                    now[(Math.Min(a.id, b.id), Math.Max(a.id, b.id))] = a.id < b.id ? (a, b) : (b, a);
                }
            var before = touching;
            touching = now;
            foreach (var kv in now)
                Contact(kv.Value.Item1, kv.Value.Item2, before.ContainsKey(kv.Key) ? "Stay2D" : "Enter2D");
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key)) Contact(kv.Value.a, kv.Value.b, "Exit2D");
        }

        static bool Dynamic(Rigidbody2D r) => r != null && r.bodyType == RigidbodyType2D.Dynamic;

        // contact, minimal: a dynamic body's solid colliders do not move into a solid collider of a static or kinematic
        // object (map bounds, closed doors) that they were clear of; the step's move and velocity along a blocked axis are undone
        static void Block(Rigidbody2D rb, Vector3 from, List<Collider2D> solids)
        {
            Vector3 to = rb.transform.position;
            var mine = Array.FindAll(rb.gameObject.GetComponents<Collider2D>(), c => c.enabled && !c.isTrigger);
            if (to == from || mine.Length == 0) return;
            var clear = new List<Collider2D>();
            rb.transform.position = from;
            foreach (Collider2D s in solids) if (s.gameObject != rb.gameObject && !Ignored(mine[0], s) && !Touches(mine, s)) clear.Add(s);
            bool Free(Vector3 p) { rb.transform.position = p; return !clear.Exists(s => Touches(mine, s)); }
            if (Free(to)) return;
            if (Free(new Vector3(to.x, from.y, to.z))) { rb.velocity.y = 0; return; }
            if (Free(new Vector3(from.x, to.y, to.z))) { rb.velocity.x = 0; return; }
            rb.transform.position = from;
            rb.velocity = Vector2.zero;
        }

        static bool Touches(Collider2D[] mine, Collider2D other)
        {
            Shape o = other.WorldShape();
            foreach (Collider2D m in mine) { Shape s = m.WorldShape(); if (s.MayTouch(o) && Overlap(s, o)) return true; }
            return false;
        }

        static void Contact(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            for (int k = 0; k < 2; k++)
            {
                Collider2D me = k == 0 ? a : b, other = k == 0 ? b : a;
                if (me == null || other == null) continue;
                object arg = other;
                if (!trigger)
                {
                    Shape ms = me.WorldShape();
                    Vector2 centre = ms.circle ? ms.c : (Vector2)me.bounds.center;
                    // One contact point is reported here, the point on the other shape nearest
                    // this collider's centre, while Unity reports the points of the actual contact
                    // between the two shapes.
                    arg = new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = Closest(other.WorldShape(), centre) } } };
                }
                var targets = new List<GameObject> { me.gameObject };
                Rigidbody2D body = me.attachedRigidbody;
                if (body != null && body.gameObject != me.gameObject) targets.Add(body.gameObject);
                foreach (GameObject g in targets)
                    if (!g.destroyed)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                                Engine.Call(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
        }

        // ---- geometry ----
        static IEnumerable<(Vector2, Vector2)> Segments(Shape s)
        {
            for (int i = 0; i + 1 < s.pts.Length; i++) yield return (s.pts[i], s.pts[i + 1]);
            if (s.closed && s.pts.Length > 2) yield return (s.pts[s.pts.Length - 1], s.pts[0]);
        }
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 d = b - a;
            float t = d.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, d) / d.sqrMagnitude) : 0;
            return a + d * t;
        }
        static Vector2 Closest(Shape s, Vector2 p)
        {
            if (s.circle) { Vector2 d = p - s.c; return d.sqrMagnitude > 0 ? s.c + d.normalized * s.r : s.c; }
            Vector2 best = s.pts[0]; float bd = float.MaxValue;
            foreach (var (a, b) in Segments(s)) { Vector2 q = ClosestOnSegment(p, a, b); float d = (q - p).sqrMagnitude; if (d < bd) { bd = d; best = q; } }
            return best;
        }
        internal static bool Contains(Shape s, Vector2 p)
        {
            if (s.circle) return (p - s.c).sqrMagnitude <= s.r * s.r;
            if (!s.closed) return false;
            bool inside = false;
            foreach (var (a, b) in Segments(s))
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            return inside;
        }
        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 r = b - a, s = d - c;
            float den = Cross(r, s);
            if (Math.Abs(den) < 1e-12f) return (ClosestOnSegment(a, c, d) - a).sqrMagnitude < 1e-10f || (ClosestOnSegment(c, a, b) - c).sqrMagnitude < 1e-10f;
            float t = Cross(c - a, s) / den, u = Cross(c - a, r) / den;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }
        static bool Overlap(Shape x, Shape y)
        {
            if (x.circle && y.circle) return (x.c - y.c).sqrMagnitude <= (x.r + y.r) * (x.r + y.r);
            if (y.circle) (x, y) = (y, x);
            if (x.circle) return Contains(y, x.c) || (Closest(y, x.c) - x.c).sqrMagnitude <= x.r * x.r;
            foreach (var (a, b) in Segments(x))
                foreach (var (c, d) in Segments(y))
                    if (SegmentsCross(a, b, c, d)) return true;
            return Contains(x, y.pts[0]) || Contains(y, x.pts[0]);
        }

        // distance along the ray to the shape, or -1
        static float RayHit(Shape s, Vector2 o, Vector2 dir, float max)
        {
            if (Contains(s, o)) return 0;
            float best = -1;
            if (s.circle)
            {
                Vector2 m = o - s.c;
                float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - s.r * s.r, disc = b * b - c;
                if (disc < 0) return -1;
                float t = -b - (float)Math.Sqrt(disc);
                return t < 0 || t > max ? -1 : t;
            }
            foreach (var (a, e) in Segments(s))
            {
                Vector2 sd = e - a;
                float den = Cross(dir, sd);
                if (Math.Abs(den) < 1e-12f) continue;
                float t = Cross(a - o, sd) / den, u = Cross(a - o, dir) / den;
                if (t >= 0 && t <= max && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
            }
            return best;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return hits.ToArray();
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = RayHit(c.WorldShape(), origin, dir, distance);
                if (t >= 0) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
