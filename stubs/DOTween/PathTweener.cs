// Stand-in for DOTween (not available here): moves a transform along a Path; with SetLookAt it turns
// the transform about Z so that its up axis (+Y) points along the path 'lookAhead' further on
// (the top-down 2D orientation the game's missiles use).
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    internal sealed class PathTweener : TweenerCore<Vector3, Path, PathOptions>
    {
        readonly Transform transform;
        readonly Path path;

        internal PathTweener(Transform transform, Path path, float duration, bool isLocal) : base(duration)
        {
            this.transform = transform;
            this.path = path;
            target = transform;
            plugOptions.isLocal = isLocal;
        }

        internal override void Startup()
        {
            path.Build(plugOptions.isLocal ? transform.localPosition : transform.position);
        }

        internal override void ApplyValue(float eased, int increments)
        {
            Vector3 p = path.GetPoint(eased);
            if (plugOptions.isLocal) transform.localPosition = p; else transform.position = p;
            if (!plugOptions.hasLookAt) return;
            float la = Math.Max(plugOptions.lookAhead, 0.0001f);
            Vector3 from = p, to = path.GetPoint(eased + la);
            if (eased + la > 1f) { from = path.GetPoint(1f - la); to = path.GetPoint(1f); }
            Vector3 dir = to - from;
            if (dir.x * dir.x + dir.y * dir.y < 1e-12f) return;
            float angle = (float)(Math.Atan2(dir.y, dir.x) * 180.0 / Math.PI) - 90f;
            if (plugOptions.isLocal) transform.localEulerAngles = new Vector3(0f, 0f, angle);
            else transform.eulerAngles = new Vector3(0f, 0f, angle);
        }
    }
}
