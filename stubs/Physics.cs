// A stand-in for the Unity engine, not the engine itself: box colliders, queries, contacts,
// rigidbodies, the character controller and the navigation agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        // For the host: the size of the box around the object's position.
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// The box is axis aligned in world space around the position, ignoring the object's
        /// rotation and scale, unlike a Unity BoxCollider.
        /// </summary>
        internal Vector3 Min => transform.position - size / 2f;
        internal Vector3 Max => transform.position + size / 2f;

        internal bool Overlaps(Collider other) => Overlaps(other, Min, Max);

        internal static bool Overlaps(Collider other, Vector3 min, Vector3 max)
        {
            Vector3 oMin = other.Min, oMax = other.Max;
            return min.x < oMax.x && max.x > oMin.x && min.y < oMax.y && max.y > oMin.y && min.z < oMax.z && max.z > oMin.z;
        }

        internal bool Contains(Vector3 p) => p.x > Min.x && p.x < Max.x && p.y > Min.y && p.y < Max.y && p.z > Min.z && p.z < Max.z;

        // Colliders are one body where one lies on or below the other with no rigidbody of its own
        // between them.
        internal bool Related(Collider other) => Below(other) || other.Below(this);

        private bool Below(Collider other)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t == other.transform) return true;
                if (t.GetComponent<Rigidbody>() != null) return false;
            }
            return false;
        }
    }

    public class CharacterController : Collider
    {
        // Moves axis by axis, stopping at the face of any solid collider in the way.
        public void Move(Vector3 motion)
        {
            // Returns nothing and has no slope limit, step offset or skin width, where Unity's
            // Move returns CollisionFlags and climbs steps.
            Collider[] solids = Physics.Colliders().Where(c => !c.isTrigger && !Related(c)).ToArray();
            float[] delta = { motion.x, motion.y, motion.z };
            for (int axis = 0; axis < 3; axis++)
            {
                float d = delta[axis];
                foreach (Collider solid in solids)
                {
                    if (!OverlapsBeside(solid, axis)) continue;
                    float gap = d > 0 ? Get(solid.Min, axis) - Get(Max, axis) : Get(solid.Max, axis) - Get(Min, axis);
                    if (d > 0 && gap >= 0) d = Math.Min(d, gap);
                    if (d < 0 && gap <= 0) d = Math.Max(d, gap);
                }
                Vector3 step = Vector3.zero;
                if (axis == 0) step.x = d; else if (axis == 1) step.y = d; else step.z = d;
                transform.position += step;
            }
        }

        private bool OverlapsBeside(Collider other, int axis)
        {
            for (int a = 0; a < 3; a++)
                if (a != axis && (Get(Min, a) >= Get(other.Max, a) || Get(Max, a) <= Get(other.Min, a))) return false;
            return true;
        }

        private static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePositionZ = 4,
        FreezePosition = 7,
        FreezeRotationX = 8,
        FreezeRotationY = 16,
        FreezeRotationZ = 32
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public Vector3 position => transform.position;

        // Moves by its velocity in short pieces, so that a fast body stops at the first solid it meets,
        // or stays in one that it has met since the last step.
        internal void Move()
        {
            // Velocity is never changed here: no gravity, drag or bounce is applied and rotation
            // constraints have no effect, whereas a Unity rigidbody falls under gravity by
            // default.
            Vector3 motion = velocity * Time.deltaTime;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) motion.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) motion.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) motion.z = 0;
            if (motion.magnitude == 0f) return;
            Collider own = GetComponent<Collider>();
            if (own == null)
            {
                transform.position += motion;
                return;
            }
            var solids = Physics.Colliders().Where(c => !c.isTrigger && !own.isTrigger && !own.Related(c) && !Physics.Touching(own, c)).ToList();
            int pieces = (int)Math.Ceiling(motion.magnitude / 0.25f);
            for (int i = 0; i < pieces && !solids.Any(c => own.Overlaps(c)); i++) transform.position += motion / pieces;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        private static List<string> names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public override string ToString() => value.ToString();

        // Layer names get numbers in the order of their first use.
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and given the next number; Unity returns -1 for a layer
            // name that is not defined.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders() => Engine.Live<Collider>().Where(c => c.Live);

        // Whether the pair already overlapped at the last step.
        internal static bool Touching(Collider a, Collider b) => touching.Contains((a, b)) || touching.Contains((b, a));

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, ~0);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c, position) <= radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => OverlapSphere(position, radius, layerMask).Length > 0;

        private static float Distance(Collider c, Vector3 p)
        {
            Vector3 min = c.Min, max = c.Max;
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return Vector3.Distance(closest, p);
        }

        // The nearest collider that the ray enters within range; one that holds the origin is passed.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders().Where(c => !c.Contains(origin)))
            {
                float near = 0f, far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
                float[] min = { c.Min.x, c.Min.y, c.Min.z }, max = { c.Max.x, c.Max.y, c.Max.z };
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (Math.Abs(dir[a]) < 1e-6f)
                    {
                        if (o[a] < min[a] || o[a] > max[a]) far = -1f;
                        continue;
                    }
                    float t1 = (min[a] - o[a]) / dir[a], t2 = (max[a] - o[a]) / dir[a];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        // Moves the rigidbodies, then tells both sides of each pair that has begun to overlap.
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>()) body.Move();
            Collider[] all = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            // Only Enter messages are sent, with no Stay or Exit, and pairs with no rigidbody on
            // either side are told too, where Unity sends these messages only when at least one
            // side has a rigidbody.
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].Overlaps(all[j]) && !all[i].Related(all[j])) now.Add((all[i], all[j]));
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)).ToArray())
            {
                if (!a.Live || !b.Live) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                Tell(a, b, trigger);
                Tell(b, a, trigger);
            }
            touching = now;
        }

        private static void Tell(Collider self, Collider other, bool trigger)
        {
            foreach (MonoBehaviour script in self.gameObject.GetComponents<MonoBehaviour>())
            {
                if (trigger) script.Call("OnTriggerEnter", other);
                else script.Call("OnCollisionEnter", new Collision { collider = other });
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, IFrameStep
    {
        public float speed;
        public float angularSpeed;
        private Vector3? destination;
        private bool on = true;

        // A disabled agent forgets its path.
        public new bool enabled
        {
            get => on;
            set
            {
                on = value;
                if (!value) destination = null;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination on the ground plane and turns to face it.
        void IFrameStep.FrameStep()
        {
            if (!on || destination == null) return;
            // The agent walks a straight line through anything in the way and turns at once,
            // leaving angularSpeed unused, and SetDestination always succeeds, while Unity plans a
            // path on the navigation mesh.
            Vector3 target = new Vector3(destination.Value.x, transform.position.y, destination.Value.z);
            if ((target - transform.position).magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(target - transform.position);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}
