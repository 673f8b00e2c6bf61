// Stand-in for Unity's UnityEngine (engine not available here): inspector attribute, kept for the placeholder and copy rules.
using System;

namespace UnityEngine
{
    /// <summary>AddComponent adds these component types first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
