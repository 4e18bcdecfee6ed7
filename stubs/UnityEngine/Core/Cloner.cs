// Plain stand-in for the engine (UnityEngine): Instantiate's deep copy of a GameObject hierarchy or an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are read as the engine reads them

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Keep = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
                source = ((Component)original).gameObject;
            if ((object)source == null)
            {
                // An asset (ScriptableObject, material, ...): a copy of its fields.
                Object copy = (Object)NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                ScriptableObject asset = copy as ScriptableObject;
                if ((object)asset != null)
                {
                    Host.s_Assets.Add(asset);
                    Host.WakeAsset(asset);
                }
                return copy;
            }

            // A template (kept inactive only to keep it out of the level) gives an active copy.
            bool fromTemplate = source.m_Template;
            List<GameObject> sources = GameObject.Hierarchy(source);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var made = new List<Component>();
            foreach (GameObject g in sources)
            {
                var c = new GameObject(g.name);
                c.tag = g.tag;
                c.layer = g.layer;
                // A copy of an inactive template object and of its children comes out active here,
                // while Unity keeps each object's own active state, so instantiating an inactive
                // object gives an inactive copy.
                c.m_Active = fromTemplate || g.m_Active;
                map[g] = c;
                map[g.transform] = c.transform;
                if (!ReferenceEquals(g, source))
                {
                    Transform t = c.transform;
                    t.SetParentRaw((Transform)map[g.transform.parent]);
                    t.localPosition = g.transform.localPosition;
                    t.localRotation = g.transform.localRotation;
                    t.localScale = g.transform.localScale;
                }
                foreach (Component sc in g.m_Components.ToArray())
                {
                    if (sc is Transform || !Object.IsAlive(sc))
                        continue;
                    Component cc = Component.Create(sc.GetType(), c);
                    map[sc] = cc;
                    pairs.Add(new KeyValuePair<Component, Component>(sc, cc));
                    made.Add(cc);
                }
            }
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
                if (pair.Key is Behaviour)
                    ((Behaviour)pair.Value).m_Enabled = ((Behaviour)pair.Key).m_Enabled;
            }

            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.localScale = source.transform.localScale;
            root.transform.position = placed ? position : source.transform.position;
            root.transform.rotation = placed ? rotation : source.transform.rotation;

            Host.Wake(made);
            return (Object)map[original];
        }

        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // Instance fields below the engine's own base classes (Object, Component, Behaviour, ...).
        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            // Private fields are copied here unless marked [NonSerialized], while Unity copies
            // only public fields and fields marked [SerializeField], so a private field without
            // that attribute keeps its initial value in a Unity copy but carries over here.
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0)
                        list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                object v = CloneValue(f.GetValue(from), map);
                if (v != Keep)
                    f.SetValue(to, v);
            }
        }

        // References inside the copied hierarchy go to the copies; other Objects are shared; arrays,
        // lists and serializable classes are copied; anything else keeps the copy's own initial value.
        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null)
                return null;
            object mapped;
            if (v is Object)
                return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
                return v;
            if (t.IsValueType)
            {
                if (IsGameType(t))
                    foreach (FieldInfo f in FieldsOf(t))
                    {
                        object fv = CloneValue(f.GetValue(v), map);
                        if (fv != Keep)
                            f.SetValue(v, fv);
                    }
                return v;
            }
            if (map.TryGetValue(v, out mapped))
                return mapped;
            if (v is Array)
            {
                var a = (Array)v;
                // A multidimensional array gets a shallow copy here, while Unity does not
                // serialize such arrays, so its copy leaves the field at its initial value.
                if (a.Rank != 1)
                    return a.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map);
                    copy.SetValue(e == Keep ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in (IList)v)
                {
                    object ce = CloneValue(e, map);
                    list.Add(ce == Keep ? null : ce);
                }
                return list;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || IsSystemType(t))
                return Keep;
            if ((t.Attributes & TypeAttributes.Serializable) != 0)
            {
                object copy = NewInstance(t);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return Keep;
        }

        static bool IsSystemType(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm == "netstandard";
        }

        static bool IsGameType(Type t)
        {
            return !IsSystemType(t) && t.Assembly != typeof(Object).Assembly;
        }
    }
}
