// Plain stand-in for the engine (UnityEngine): the serializer's defaults — a loaded script's serialized
// lists, arrays and [Serializable] class fields are empty values, never null (AddComponent at run time
// leaves them as the constructor does).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        internal static void Fill(object target, int depth = 0)
        {
            if (depth > 4) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft != typeof(string) && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) &&
                             !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        Fill(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }
    }
}
