// Stand-in for the Unity engine (not the real UnityEngine): objects, components and coroutines, run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // Like Unity, a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_destroyed;
        /// <summary>
        /// Gives just the name, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Copy(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Copy(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        /// <summary>
        /// Any string is accepted, unlike Unity, where setting a tag that is not defined throws.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        // A new object belongs to the active scene; Engine.MakePrefab takes it out.
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
                {
                    mb.StopAllCoroutines();
                }
            }
            else if (!wasActive && activeInHierarchy && Engine.InFrame)
            {
                Engine.AwakeAll(this);
            }
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type) == null)
                {
                    AddComponent(required.m_Type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.InFrame && activeInHierarchy)
            {
                Engine.AwakeAll(this);
            }
            return c;
        }

        Component GetComponent(Type type) => m_components.Find(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Hierarchy(this))
            {
                foreach (Component c in go.m_components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // The walk returns the first match even on an inactive object, unlike Unity's default,
            // which skips components on inactive objects.
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Only an exact name matches; unlike in Unity, a path with slashes is not followed down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.SceneObjects().Find(go => go.activeInHierarchy && go.name == name);

        /// <summary>
        /// A tag that is not defined just gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.SceneObjects().FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().Find(go => go.activeInHierarchy && go.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting the flag calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.s_coroutines.Add(coroutine);
            // As in Unity, the routine runs at once up to its first yield.
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.s_coroutines.ForEach(c => { if (c.m_owner == this && c.m_routine == routine) c.m_done = true; });

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_done = true;
            }
        }

        public void StopAllCoroutines() => Engine.s_coroutines.ForEach(c => { if (c.m_owner == this) c.m_done = true; });
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        internal bool m_endOfFrame;
        internal float m_resumeAt;
        internal int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal void Advance()
        {
            if (m_done)
            {
                return;
            }
            try
            {
                // Read after MoveNext, so a routine that stops itself stays stopped.
                bool more = m_routine.MoveNext();
                m_done = m_done || !more;
            }
            catch (Exception e)
            {
                m_done = true;
                Debug.LogException(e);
            }
            m_frame = Engine.Frame;
            m_endOfFrame = m_routine.Current is WaitForEndOfFrame;
            m_resumeAt = m_routine.Current is WaitForSeconds wait ? Time.time + wait.m_seconds : 0f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type m_Type;

        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}
