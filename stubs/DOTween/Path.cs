// Stand-in for DOTween (not available here): a path from the start position through the waypoints,
// straight (Linear) or a Catmull-Rom curve sampled 'resolution' times a segment, walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly PathType type;
        readonly Vector3[] waypoints;
        readonly int resolution;
        Vector3[] points;       // polyline
        float[] lengths;        // cumulative length at each polyline point

        internal Path(PathType type, Vector3[] waypoints, int resolution)
        {
            this.type = type;
            this.waypoints = waypoints != null ? (Vector3[])waypoints.Clone() : new Vector3[0];
            this.resolution = resolution < 1 ? 1 : resolution;
        }

        /// <summary>Builds the polyline from 'start' through the waypoints.</summary>
        internal void Build(Vector3 start)
        {
            List<Vector3> wps = new List<Vector3> { start };
            wps.AddRange(waypoints);
            List<Vector3> pts = new List<Vector3> { start };
            for (int i = 0; i + 1 < wps.Count; i++)
            {
                if (type == PathType.Linear) { pts.Add(wps[i + 1]); continue; }
                Vector3 p0 = wps[Math.Max(i - 1, 0)], p1 = wps[i], p2 = wps[i + 1], p3 = wps[Math.Min(i + 2, wps.Count - 1)];
                for (int s = 1; s <= resolution; s++) pts.Add(CatmullRom(p0, p1, p2, p3, (float)s / resolution));
            }
            points = pts.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>The point at fraction 'perc' (0..1) of the path's length.</summary>
        internal Vector3 GetPoint(float perc)
        {
            if (points.Length == 1) return points[0];
            float total = lengths[lengths.Length - 1];
            if (perc <= 0f || total <= 0f) return perc >= 1f ? points[points.Length - 1] : points[0];
            if (perc >= 1f) return points[points.Length - 1];
            float d = perc * total;
            int i = Array.BinarySearch(lengths, d);
            if (i >= 0) return points[i];
            i = ~i;                                   // first point beyond d
            float seg = lengths[i] - lengths[i - 1];
            float f = seg > 0f ? (d - lengths[i - 1]) / seg : 0f;
            Vector3 a = points[i - 1], b = points[i];
            return a + (b - a) * f;
        }
    }
}
