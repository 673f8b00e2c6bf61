// Stand-in for DOTween (not available here): the options of a path tween (mode and look-at settings).
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        internal PathMode mode;
        internal bool isLocal;
        internal bool hasLookAt;
        internal float lookAhead;
        internal Vector3 forward;
        internal Vector3 up;
    }
}
