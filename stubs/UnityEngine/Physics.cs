// Stand-in for Unity's physics (Unity is not here): box bounds, trigger and collision messages, OverlapSphere,
// rigidbodies that hold what is set and take relative torque. Vehicle physics is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public virtual Bounds bounds
        {
            // Colliders other than boxes get zero-size bounds at their position in this stub,
            // unlike Unity, which gives the world-space box around the collider's shape.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, corner)));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        Vector3 torque;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float maxAngularVelocity = 7;
        public RigidbodyInterpolation interpolation;

        /// <summary>
        /// Sleep and WakeUp do nothing in this stub, unlike Unity, which puts the body to sleep or
        /// wakes it.
        /// </summary>
        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        /// <summary>
        /// The mode is ignored: the torque is turned into world space and added later in Step as
        /// angular acceleration, whereas Unity's Force mode also divides by the body's inertia.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            this.torque += transform.rotation * torque;
        }

        /// <summary>
        /// Step neither moves nor turns anything and ignores isKinematic, unlike Unity, which moves
        /// each body by its velocities every physics step.
        /// </summary>
        internal void Step(float dt)
        {
            angularVelocity += torque * dt;
            torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    public static class Physics
    {
        internal static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled)
                    list.Add(c);
            }
            return list;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                rb.Step(dt);
            List<Collider> colliders = Colliders();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody a = colliders[i].attachedRigidbody, b = colliders[j].attachedRigidbody;
                    if ((a != null || b != null) && a != b && colliders[i].bounds.Intersects(colliders[j].bounds))
                        now.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
                }
            }
            foreach (var pair in now)
            {
                if (contacts.Contains(pair))
                    continue;
                if (pair.Key.isTrigger || pair.Value.isTrigger)
                {
                    Send(pair.Key, "OnTriggerEnter", pair.Value);
                    Send(pair.Value, "OnTriggerEnter", pair.Key);
                }
                else
                {
                    var collision = new Collision { relativeVelocity = Velocity(pair.Key) - Velocity(pair.Value) };
                    Send(pair.Key, "OnCollisionEnter", collision);
                    Send(pair.Value, "OnCollisionEnter", collision);
                }
            }
            // Only trigger pairs get an exit message; unlike Unity, this stub never sends
            // OnCollisionExit or any Stay message.
            foreach (var pair in contacts)
            {
                if (!now.Contains(pair) && colliders.Contains(pair.Key) && colliders.Contains(pair.Value) && (pair.Key.isTrigger || pair.Value.isTrigger))
                {
                    Send(pair.Key, "OnTriggerExit", pair.Value);
                    Send(pair.Value, "OnTriggerExit", pair.Key);
                }
            }
            contacts = now;
        }

        static Vector3 Velocity(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            return rb == null ? Vector3.zero : rb.velocity;
        }

        static void Send(Collider target, string message, object arg)
        {
            foreach (Component c in target.gameObject.components.ToArray())
            {
                if (c is Behaviour && ((Behaviour)c).live)
                    EngineHost.Send((Behaviour)c, message, arg);
            }
        }
    }
}
