// Stand-in for Unity's UnityEngine (engine not available here): Keyframe of an AnimationCurve.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
    }
}
