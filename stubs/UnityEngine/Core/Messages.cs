// Plain stand-in for the engine (UnityEngine): messages (Awake, Update, OnTriggerEnter, ...) called by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly object NoArg = new object();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // The methods of that name in the most derived class that declares one, public or not;
        // the engine's own base classes are not searched.
        static MethodInfo[] Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] found;
            if (s_Cache.TryGetValue(key, out found))
                return found;
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                var list = new List<MethodInfo>();
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                        list.Add(m);
                if (list.Count > 0)
                {
                    found = list.ToArray();
                    break;
                }
            }
            s_Cache[key] = found;
            return found;
        }

        // Calls the method if the target has it; an IEnumerator it returns runs as a coroutine.
        // Exceptions are logged, as the engine does. True if the target had the method.
        internal static bool Send(Object target, string method, object arg)
        {
            if (!Object.IsAlive(target) || Find(target.GetType(), method) == null)
                return false;
            object result = Call(target, method, arg);
            MonoBehaviour mb = target as MonoBehaviour;
            if (result is IEnumerator && (object)mb != null)
                Host.StartCoroutine(mb, (IEnumerator)result, method);
            return true;
        }

        internal static bool Send(Object target, string method)
        {
            return Send(target, method, NoArg);
        }

        internal static object Call(Object target, string method, object arg)
        {
            MethodInfo[] methods = Find(target.GetType(), method);
            if (methods == null)
                return null;
            bool hasArg = arg != NoArg;
            MethodInfo pick = methods[0];
            foreach (MethodInfo m in methods)
                if ((m.GetParameters().Length == 1) == hasArg)
                {
                    pick = m;
                    break;
                }
            object[] args = null;
            ParameterInfo[] ps = pick.GetParameters();
            if (ps.Length == 1)
            {
                object a = hasArg ? arg : null;
                if (a == null && ps[0].ParameterType.IsValueType)
                    a = Activator.CreateInstance(ps[0].ParameterType);
                args = new[] { a };
            }
            try
            {
                return pick.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
