// Stand-in for the Unity 4 engine (UnityEngine): rigidbodies, box and sphere colliders, contacts with
// their messages, and ray casts. A plain replacement of the physics engine, written from what the
// game's scripts call, for a flat game: contacts push on the ground only, with no gravity and no
// rotation from contacts; ray casts test each collider's world-axis box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector3 velocity;
        Vector3 force;

        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Impulse)
                velocity += f / mass;
            else
                force += f;
        }

        internal void Integrate(float dt)
        {
            velocity += force / mass * dt;
            // The game is flat: a body keeps its height.
            velocity.y = 0;
            force = Vector3.zero;
            velocity *= Mathf.Clamp01(1 - drag * dt);
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>())
                        return t.GetComponent<Rigidbody>();
                return null;
            }
        }

        internal virtual Vector3 HalfSize
        {
            get { return Vector3.zero; }
        }

        internal Vector3 Centre
        {
            get { return transform.TransformPoint(center); }
        }

        internal Vector3 Min
        {
            get { return Centre - Extents; }
        }

        internal Vector3 Max
        {
            get { return Centre + Extents; }
        }

        Vector3 Half
        {
            get { return Vector3.Scale(HalfSize, transform.lossyScale); }
        }

        internal virtual float Height
        {
            get { return Half.y; }
        }

        /// <summary>
        /// The box's own axes, which a contact test tries as directions to part along.
        /// </summary>
        internal virtual Vector3[] Axes
        {
            get { return new[] { transform.rotation * Vector3.right, transform.rotation * Vector3.forward }; }
        }

        /// <summary>
        /// Half the length of the collider's shadow on the unit axis n.
        /// </summary>
        internal virtual float Reach(Vector3 n)
        {
            Vector3 h = Half;
            Quaternion r = transform.rotation;
            return Math.Abs(h.x * Vector3.Dot(r * Vector3.right, n)) + Math.Abs(h.y * Vector3.Dot(r * Vector3.up, n)) + Math.Abs(h.z * Vector3.Dot(r * Vector3.forward, n));
        }

        /// <summary>
        /// The point of the box nearest to p, found in the box's own frame.
        /// </summary>
        internal virtual Vector3 Closest(Vector3 p)
        {
            Vector3 h = Half;
            Quaternion r = transform.rotation;
            Vector3 l = Quaternion.Inverse(r) * (p - Centre);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return Centre + r * l;
        }

        /// <summary>
        /// The box turned with the object, measured along the world axes.
        /// </summary>
        internal virtual Vector3 Extents
        {
            get
            {
                Vector3 h = Vector3.Scale(HalfSize, transform.lossyScale);
                Quaternion r = transform.rotation;
                Vector3 a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
                return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
            }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfSize
        {
            get { return size / 2; }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }

        internal override Vector3 Extents
        {
            get { return new Vector3(Radius, Radius, Radius); }
        }

        internal override float Height
        {
            get { return Radius; }
        }

        internal override Vector3[] Axes
        {
            get { return new Vector3[0]; }
        }

        internal override float Reach(Vector3 n)
        {
            return Radius;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            return Centre;
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

        static void Tell(Collider self, Collider other, string message)
        {
            Rigidbody body = self.attachedRigidbody;
            GameObject target = body ? body.gameObject : self.gameObject;
            object arg = message == "OnTriggerEnter" ? (object)other : new Collision { collider = other };
            foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && !mb.destroyed && mb.enabled)
                    mb.Send(message, arg);
        }

        /// <summary>
        /// Whether a and b overlap, and then how far a must move on the ground, away from b, to part
        /// from it: the least overlap along the boxes' axes and, for a sphere, the axis from the
        /// other's nearest point to its centre.
        /// </summary>
        static bool Overlap(Collider a, Collider b, out Vector3 push)
        {
            push = Vector3.zero;
            // Heights are taken upright, and bodies that only touch in height, as a tank does the
            // ground, do not meet.
            if (Math.Abs(a.Centre.y - b.Centre.y) > a.Height + b.Height - 0.001f)
                return false;
            var axes = a.Axes.Concat(b.Axes).ToList();
            if (a is SphereCollider)
                axes.Add(a.Centre - b.Closest(a.Centre));
            if (b is SphereCollider)
                axes.Add(a.Closest(b.Centre) - b.Centre);
            Vector3 d = a.Centre - b.Centre;
            float least = float.MaxValue;
            foreach (Vector3 axis in axes)
            {
                Vector3 n = new Vector3(axis.x, 0, axis.z);
                if (n.sqrMagnitude < 1e-9f)
                    continue;
                n = n.normalized;
                float along = Vector3.Dot(n, d);
                float depth = a.Reach(n) + b.Reach(n) - Math.Abs(along);
                if (depth <= 0)
                    return false;
                if (depth < least)
                {
                    least = depth;
                    push = n * (along < 0 ? -depth : depth);
                }
            }
            return least < float.MaxValue;
        }

        /// <summary>
        /// Moves a body by its share of a push and bounces its velocity off the contact.
        /// </summary>
        static void Part(Rigidbody body, Vector3 push, float share)
        {
            body.transform.position += push * share;
            Vector3 n = push.normalized;
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0)
                body.velocity -= n * (2 * into);
        }

        /// <summary>
        /// Moves the bodies, then parts each pair that overlaps, sharing the push by mass, and
        /// bounces their velocities off the contact; enter and exit messages go to both sides,
        /// triggers only report.
        /// </summary>
        internal static void Step(float dt)
        {
            var colliders = new List<Collider>();
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Rigidbody rb in go.components.OfType<Rigidbody>().ToArray())
                        rb.Integrate(dt);
                    colliders.AddRange(go.components.OfType<Collider>().Where(c => c.Live));
                }
            var now = new HashSet<Tuple<Collider, Collider>>();
            var events = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    Rigidbody body = a.attachedRigidbody, other = b.attachedRigidbody;
                    Vector3 push;
                    if (!body && !other || body == other || !a.Live || !b.Live || !Overlap(a, b, out push))
                        continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a);
                    if (now.Add(key) && !contacts.Contains(key))
                    {
                        string message = a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                        Collider x = a, y = b;
                        events.Add(() => { Tell(x, y, message); Tell(y, x, message); });
                    }
                    if (a.isTrigger || b.isTrigger)
                        continue;
                    float share = !other ? 1 : !body ? 0 : other.mass / (body.mass + other.mass);
                    if (body)
                        Part(body, push, share);
                    if (other)
                        Part(other, -push, 1 - share);
                }
            }
            foreach (var key in contacts)
                if (!now.Contains(key) && !key.Item1.isTrigger && !key.Item2.isTrigger)
                {
                    var k = key;
                    events.Add(() => { if (k.Item1) Tell(k.Item1, k.Item2, "OnCollisionExit"); if (k.Item2) Tell(k.Item2, k.Item1, "OnCollisionExit"); });
                }
            contacts = now;
            foreach (Action e in events)
                e();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            return Raycast(ray.origin, ray.direction, out hit);
        }

        /// <summary>
        /// The nearest collider along the ray; one that holds the ray's start is passed over.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            Vector3 d = direction.normalized;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Collider c in go.components.OfType<Collider>())
                {
                    if (!c.Live)
                        continue;
                    Vector3 min = c.Min, max = c.Max;
                    float near = 0, far = float.MaxValue;
                    bool inside = true, miss = false;
                    for (int i = 0; i < 3 && !miss; i++)
                    {
                        float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                        float v = i == 0 ? d.x : i == 1 ? d.y : d.z;
                        float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                        float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                        if (o < lo || o > hi)
                            inside = false;
                        if (Math.Abs(v) < 1e-9f)
                        {
                            miss = o < lo || o > hi;
                            continue;
                        }
                        float t1 = (lo - o) / v, t2 = (hi - o) / v;
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                        miss = near > far;
                    }
                    if (miss || inside || near >= hit.distance)
                        continue;
                    hit = new RaycastHit { collider = c, distance = near, point = origin + d * near };
                }
            }
            return hit.collider != null;
        }
    }
}
