// Stand-in for DOTween: the path a DOPath / DOTweenPath tween follows (Catmull-Rom through its waypoints).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        private readonly Vector3[] _waypoints;
        private Vector3[] _points;
        private float[] _lengths;
        private float _total;

        internal Path(Vector3[] waypoints)
        {
            _waypoints = waypoints ?? new Vector3[0];
        }

        // The path runs from the target's position at start through every waypoint.
        internal Path From(Vector3 start)
        {
            _points = new Vector3[_waypoints.Length + 1];
            _points[0] = start;
            Array.Copy(_waypoints, 0, _points, 1, _waypoints.Length);
            _lengths = new float[_points.Length - 1];
            _total = 0f;
            for (int i = 0; i < _lengths.Length; i++)
            {
                float dx = _points[i + 1].x - _points[i].x;
                float dy = _points[i + 1].y - _points[i].y;
                float dz = _points[i + 1].z - _points[i].z;
                _lengths[i] = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                _total += _lengths[i];
            }
            return this;
        }

        /// <summary>
        /// Progress is shared among segments by their straight-line length and runs linearly in u
        /// within each segment, so speed along a curved segment is not constant, unlike DOTween,
        /// which measures the curve itself.
        /// </summary>
        internal Vector3 Evaluate(float t)
        {
            int n = _points.Length;
            if (n == 1 || _total <= 0f) return _points[n - 1];
            float d = t * _total;
            int i = 0;
            while (i < _lengths.Length - 1 && d > _lengths[i])
            {
                d -= _lengths[i];
                i++;
            }
            float u = _lengths[i] > 0f ? d / _lengths[i] : 1f;
            Vector3 p0 = _points[Math.Max(i - 1, 0)];
            Vector3 p1 = _points[i];
            Vector3 p2 = _points[i + 1];
            Vector3 p3 = _points[Math.Min(i + 2, n - 1)];
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u),
                CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
        {
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
                + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }
    }
}
