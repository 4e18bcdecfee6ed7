// Plain stand-in for the engine (UnityEngine): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] static GameObject s_Adding;
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_EnableSent;   // OnEnable sent and no OnDisable since: live and enabled

        public Component()
        {
            m_GameObject = s_Adding;
        }

        // A new component of that type on the object; the caller wakes it.
        internal static Component Create(Type type, GameObject go)
        {
            GameObject outer = s_Adding;
            s_Adding = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                s_Adding = outer;
            }
            c.m_GameObject = go;
            if (c is MonoBehaviour && Host.Building) Serialized.Fill(c);
            go.m_Components.Add(c);
            Host.s_Components.Add(c);
            return c;
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Camera camera { get { return m_GameObject.camera; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // OnEnable/OnDisable when it changes on a live object.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (value)
                    Host.Wake(new Component[] { this });
                else if (m_EnableSent)
                {
                    m_EnableSent = false;
                    Messages.Send(this, "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        // Runs at once up to its first yield, then in the coroutine phase of each frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine, null);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this, null);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.AddInvoke(this, methodName, time, repeatRate);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    // Lives until destroyed; Awake and OnEnable when made.
    public class ScriptableObject : Object
    {
        internal bool m_Awoken;
        internal bool m_EnableSent;

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateAsleep(type);
            Host.WakeAsset(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal static ScriptableObject CreateAsleep(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialized.Fill(so);
            Host.s_Assets.Add(so);
            return so;
        }
    }
}
