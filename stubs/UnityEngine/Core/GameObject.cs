// Plain stand-in for the engine (UnityEngine): GameObject, a named holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;
        internal bool m_Template;
        internal bool m_KeepOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Host.s_GameObjects.Add(this);
            m_Transform = (Transform)Component.Create(typeof(Transform), this);
        }

        /// <summary>
        /// Any string can be set as the tag in this stub; Unity throws when the tag is not defined
        /// in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here, whereas Unity rejects a value outside 0 to 31 with an
        /// error and leaves the layer unchanged.
        /// </summary>
        public int layer { get; set; }

        public Transform transform { get { return m_Transform; } }

        // Unity 3.x: the object's own flag; children keep theirs.
        public bool active
        {
            get { return m_Active; }
            set
            {
                if (m_Active == value)
                    return;
                m_Active = value;
                if (value)
                    Host.Wake(m_Components.ToArray());
                else
                    Host.Sleep(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            List<GameObject> all = Hierarchy(this);
            var changed = new List<GameObject>();
            foreach (GameObject g in all)
                if (g.m_Active != state)
                {
                    g.m_Active = state;
                    changed.Add(g);
                }
            if (state)
            {
                var comps = new List<Component>();
                foreach (GameObject g in changed)
                    comps.AddRange(g.m_Components);
                Host.Wake(comps);
            }
            else
            {
                foreach (GameObject g in changed)
                    Host.Sleep(g);
            }
        }

        /// <summary>
        /// Only the strings are compared, so a tag that was never defined just gives false; Unity
        /// logs an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // The object and its descendants, parents first.
        internal static List<GameObject> Hierarchy(GameObject root)
        {
            var list = new List<GameObject>();
            Collect(root.transform, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_Children.ToArray())
                Collect(child, list);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in req.types)
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);
            Component c = Component.Create(componentType, this);
            Host.Wake(new[] { c });
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && IsAlive(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // By class name, as scripts name each other.
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if ((c.GetType().Name == type || c.GetType().FullName == type) && IsAlive(c))
                    return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var found = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && IsAlive(c))
                    found.Add(c);
            return found.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(GetComponents(typeof(T)));
        }

        // Depth first over this object and its children; inactive objects are skipped.
        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            foreach (GameObject g in Hierarchy(this))
                if (includeInactive || g.m_Active)
                    found.AddRange(g.GetComponents(type));
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        internal static T[] Cast<T>(Component[] all)
        {
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)(object)all[i];
            return result;
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        // Every MonoBehaviour on this object that has the method (inactive objects get nothing).
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (m_Active)
                foreach (Component c in m_Components.ToArray())
                    if (c is MonoBehaviour && IsAlive(c))
                        received |= Messages.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // "Name" is the first active object of that name; "a/b" also matches the parents' names,
        // and a leading "/" asks for a root.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Host.s_GameObjects.ToArray())
            {
                if (!IsAlive(g) || !g.m_Active || g.m_Template)
                    continue;
                Transform t = g.transform;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0 && match; i--)
                {
                    if ((object)t == null || t.gameObject.name != parts[i])
                        match = false;
                    else
                        t = t.parent;
                }
                if (match && (!rooted || (object)t == null))
                    return g;
            }
            return null;
        }
    }
}
