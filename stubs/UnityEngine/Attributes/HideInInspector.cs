// Stand-in for Unity's UnityEngine (engine not available here): inspector attribute, kept for the placeholder and copy rules.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
