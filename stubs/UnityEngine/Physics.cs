// Stand-in for the Unity 4 engine (UnityEngine): rigidbodies, box and sphere colliders as axis-aligned
// boxes, contacts with their messages, and ray casts. A plain replacement of the physics engine,
// written from what the game's scripts call: no gravity, no rotation from contacts.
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

        internal Vector3 Min
        {
            get { return transform.TransformPoint(center) - Extents; }
        }

        internal Vector3 Max
        {
            get { return transform.TransformPoint(center) + Extents; }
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

        internal override Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Vector3(r, r, r);
            }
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
        /// Moves the bodies, then pushes each body out of what it overlaps and bounces its velocity
        /// off the contact; enter and exit messages go to both sides, triggers only report.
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
            foreach (Collider a in colliders)
            {
                Rigidbody body = a.attachedRigidbody;
                if (!body)
                    continue;
                foreach (Collider b in colliders)
                {
                    if (b == a || b.attachedRigidbody == body || !a.Live || !b.Live)
                        continue;
                    Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
                    float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x);
                    float oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
                    float oz = Math.Min(amax.z, bmax.z) - Math.Max(amin.z, bmin.z);
                    if (ox <= 0 || oy <= 0 || oz <= 0)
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
                    Vector3 push = Vector3.zero, v = body.velocity;
                    if (ox <= oy && ox <= oz)
                        push.x = amin.x + amax.x < bmin.x + bmax.x ? -ox : ox;
                    else if (oy <= oz)
                        push.y = amin.y + amax.y < bmin.y + bmax.y ? -oy : oy;
                    else
                        push.z = amin.z + amax.z < bmin.z + bmax.z ? -oz : oz;
                    body.transform.position += push;
                    if (v.x * push.x < 0)
                        v.x = -v.x;
                    if (v.y * push.y < 0)
                        v.y = -v.y;
                    if (v.z * push.z < 0)
                        v.z = -v.z;
                    body.velocity = v;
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
