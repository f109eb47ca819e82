// Stand-in for the Unity engine (not the real UnityEngine): plain physics, bodies that move by their velocity
// and sphere colliders that raise OnTriggerEnter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        [SerializeField] bool m_isKinematic;

        // A kinematic body is moved by scripts only, so it drops its velocity.
        public bool isKinematic
        {
            get { return m_isKinematic; }
            set
            {
                m_isKinematic = value;
                if (value)
                {
                    velocity = Vector3.zero;
                }
            }
        }
    }

    /// <summary>A sphere of radius times the largest world scale, round the object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    internal static class Physics
    {
        internal static readonly HashSet<KeyValuePair<Collider, Collider>> s_overlaps = new HashSet<KeyValuePair<Collider, Collider>>();

        // When two enabled colliders on active objects begin to overlap and one has a body, both get
        // OnTriggerEnter with the other.
        internal static void Simulate(float deltaTime)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects().ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body && !body.isKinematic)
                {
                    // Unity also pulls a non-kinematic body down by gravity unless useGravity is
                    // off. This stub moves it only by its velocity, with no gravity, drag or
                    // collision response.
                    go.transform.position += body.velocity * deltaTime;
                }
                foreach (Component c in go.m_components)
                {
                    if (c is Collider collider && collider.enabled)
                    {
                        colliders.Add(collider);
                    }
                }
            }

            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            HashSet<KeyValuePair<Collider, Collider>> overlaps = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity raises OnTriggerEnter only when at least one of the two colliders is
                    // marked as a trigger. This stub has no trigger flag and sends it for any
                    // overlapping pair where either side has a body.
                    if (a.gameObject == b.gameObject || (!a.attachedRigidbody && !b.attachedRigidbody)
                        || Vector3.Distance(a.transform.position, b.transform.position) > a.WorldRadius + b.WorldRadius)
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    overlaps.Add(pair);
                    if (!s_overlaps.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            s_overlaps.Clear();
            s_overlaps.UnionWith(overlaps);

            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                if (Touchable(pair.Key) && Touchable(pair.Value))
                {
                    SendTrigger(pair.Key, pair.Value);
                    SendTrigger(pair.Value, pair.Key);
                }
            }
        }

        static bool Touchable(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void SendTrigger(Collider to, Collider other)
        {
            foreach (Component c in to.gameObject.m_components.ToArray())
            {
                if (c.m_awoken)
                {
                    Engine.Send(c, "OnTriggerEnter", other);
                }
            }
        }
    }
}
