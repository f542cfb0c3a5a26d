// Stand-in for Unity's message dispatch: a script's message methods are found by name, private ones and those of
// base classes too, and cached per type. An exception thrown by a script is logged and the game goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Assembly engine = typeof(Object).Assembly;

        // The parameterless method of that name on the script type or its bases (the most derived one), or null.
        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                cache[type] = methods;
            }
            MethodInfo found;
            if (methods.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methods[name] = found;
            return found;
        }

        // For SendMessage: a method of that name taking the value, or taking nothing.
        internal static MethodInfo FindReceiver(Type type, string name, object value)
        {
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1)
                    {
                        Type pt = ps[0].ParameterType;
                        if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
                    }
                }
            }
            return null;
        }

        // Sends a parameterless message if the script has it; returns what the method returned.
        internal static object Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            return m == null ? null : Call(mb, m, null);
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.ReportException(e, mb.GetType().Name + "." + m.Name + " on " + mb.name);
                return null;
            }
        }
    }
}
