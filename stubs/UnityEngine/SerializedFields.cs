// Stand-in for Unity's serialization rules (engine not available here): which fields a scene/prefab would store —
// public or [SerializeField], not static/readonly/[NonSerialized], of a type Unity can serialize.
#pragma warning disable SYSLIB0050 // Unity's own rules use the [Serializable] / [NonSerialized] marks
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Serialized fields of a type and its bases, each class's fields in declaration order.</summary>
        internal static List<FieldInfo> Of(Type type)
        {
            if (cache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Push(t);
            foreach (Type t in chain)
            {
                FieldInfo[] fs = t.GetFields(Flags);
                Array.Sort(fs, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                foreach (FieldInfo f in fs)
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType, 0)) continue;
                    list.Add(f);
                }
            }
            cache[type] = list;
            return list;
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.Assembly != typeof(object).Assembly;
        }

        internal static bool IsSerializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return depth == 0 && ElementType(e) == null && IsSerializable(e, 1);
            if (t.IsValueType) return !t.IsGenericType && (t.Namespace == "UnityEngine" || t.IsSerializable) && t.Assembly != typeof(object).Assembly;
            return IsSerializableClass(t);
        }
    }
}
