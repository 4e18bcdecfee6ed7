// Plain stand-in for the engine (UnityEngine): Object, the base of everything the engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public Object() { }

        /// <summary>
        /// Reading or setting the name of a destroyed object still works in this stub, whereas
        /// Unity throws a MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString()
        {
            if (!IsAlive(this))
                return "null";
            return name + " (" + GetType().FullName + ")";
        }

        // Unity null semantics: a destroyed Object compares equal to null.
        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive)
                return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        // At the end of the frame.
        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        // Active objects of the level and live ScriptableObjects, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (Component c in Host.s_Components)
                if (type.IsInstanceOfType(c) && IsAlive(c) && c.gameObject.m_Active && !c.gameObject.m_Template)
                    found.Add(c);
            foreach (ScriptableObject so in Host.s_Assets)
                if (type.IsInstanceOfType(so) && IsAlive(so))
                    found.Add(so);
            foreach (GameObject go in Host.s_GameObjects)
                if (type.IsInstanceOfType(go) && IsAlive(go) && go.m_Active && !go.m_Template)
                    found.Add(go);
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Keeps the object's whole root hierarchy through level loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).gameObject;
            if ((object)go != null)
                go.transform.root.gameObject.m_KeepOnLoad = true;
        }
    }
}
