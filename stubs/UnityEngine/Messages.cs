// Stand-in for Unity's script messaging (engine not available here): message methods are found by name on the
// most-derived type first (any visibility); exceptions thrown inside are logged and the frame goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method Unity would call: the first class (from the most derived) that declares a fitting one wins.</summary>
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    else if (n == 1 && one == null) one = m;
                }
                found = withArg ? (one ?? zero) : (zero ?? one);
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return Find(type, name, false) != null; }

        internal static object Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, false);
            return m == null ? null : Invoke(m, target, null, false);
        }

        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, true);
            return m == null ? null : Invoke(m, target, arg, true);
        }

        internal static bool CallByName(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, false);
            if (m == null) return false;
            Invoke(m, target, null, false);
            return true;
        }

        /// <summary>SendMessage: every script on an active object that has the method gets it. Returns whether any had it.</summary>
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = Find(mb.GetType(), name, value != null);
                if (m == null) continue;
                received = true;
                Invoke(m, mb, value, value != null);
            }
            return received;
        }

        static object Invoke(MethodInfo m, object target, object arg, bool hasArg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object a = hasArg ? arg : null;
                if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!pt.IsInstanceOfType(a))
                {
                    try { a = Convert.ChangeType(a, pt); }
                    catch (Exception) { Host.AddLog("[Error] Failed to call function " + m.Name + " of class " + m.DeclaringType.Name + ": parameter type mismatch"); return null; }
                }
                args = new[] { a };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.LogException(e.InnerException ?? e); }
            catch (Exception e) { Host.LogException(e); }
            return null;
        }
    }
}
