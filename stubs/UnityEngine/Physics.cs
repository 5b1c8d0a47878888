// Stand-in for the Unity engine's physics (UnityEngine): rigidbodies integrated each fixed step, box triggers (turning with their objects), no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal Vector3 force;

        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Impulse and VelocityChange are treated here as a continuous force spread over the
            // next step. Unity applies them at once, as a velocity change of force / mass or of
            // force itself.
            this.force += mode == ForceMode.Acceleration ? force * mass : force;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                Vector3 acceleration = force / mass + (useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero);
                velocity += acceleration * dt;
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The box around the collider's corners, in world space or as seen in another transform's own
        // space (Unity's boxes turn with their objects), and the collider's box in its own space.
        internal virtual void Box(Transform space, out Vector3 min, out Vector3 max) { min = max = Seen(space, transform.position); }

        internal virtual void LocalBox(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; }

        internal static Vector3 Seen(Transform space, Vector3 point) { return space == null ? point : space.InverseTransformPoint(point); }

        internal Rigidbody AttachedBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
            }
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 min, out Vector3 max)
        {
            min = size * -0.5f;
            max = size * 0.5f;
        }

        internal override void Box(Transform space, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = Seen(space, transform.TransformPoint(Vector3.Scale(corner, size)));
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
    }

    internal static class Physics
    {
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { contacts.Clear(); }

        internal static void Step(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.engineDestroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody body) body.Integrate(dt);
                    else if (c is Collider collider && collider.enabled) colliders.Add(collider);
                }
            }

            // A pair touches when a rigidbody's collider and a trigger (either of them) overlap as boxes.
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Rigidbody[] bodies = new Rigidbody[colliders.Count];
            Vector3[] mins = new Vector3[colliders.Count], maxs = new Vector3[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].AttachedBody();
                colliders[i].Box(null, out mins[i], out maxs[i]);
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider a = colliders[i];
                if (ReferenceEquals(bodies[i], null)) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    // A pair where neither collider is a trigger is skipped, so this stub never
                    // sends OnCollision messages and never pushes bodies apart, whereas Unity does
                    // both for solid colliders.
                    if (i == j || !(a.isTrigger || b.isTrigger) || ReferenceEquals(bodies[j], bodies[i])) continue;
                    if (now.Contains((b, a)) || !Overlap(mins[i], maxs[i], mins[j], maxs[j]) || !Facing(a, b) || !Facing(b, a)) continue;
                    now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                bool stay = contacts.Contains((a, b)) || contacts.Contains((b, a));
                Notify(stay ? "OnTriggerStay" : "OnTriggerEnter", a, b);
            }
            foreach ((Collider a, Collider b) in contacts)
                if (!now.Contains((a, b)) && !now.Contains((b, a))) Notify("OnTriggerExit", a, b);
            contacts = now;
        }

        // a's corners, seen in b's own space, reach b's box: no face of b separates them.
        private static bool Facing(Collider a, Collider b)
        {
            a.Box(b.transform, out Vector3 amin, out Vector3 amax);
            b.LocalBox(out Vector3 bmin, out Vector3 bmax);
            return Overlap(amin, amax, bmin, bmax);
        }

        private static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        private static void Notify(string message, Collider a, Collider b)
        {
            // Only scripts on each collider's own object receive the message here. Unity also
            // sends it to the object that holds the attached Rigidbody when that is a parent.
            Send(a.gameObject, message, b);
            Send(b.gameObject, message, a);
        }

        private static void Send(GameObject go, string message, Collider other)
        {
            if (go.engineDestroyed) return;
            // Unity sends trigger messages to disabled scripts too.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour script && !script.engineDestroyed) Engine.Message(script, message, other);
        }
    }
}
