// Stand-in for DG.Tweening.Plugins (DOTween): Path, PathOptions and PathPlugin; a path tween moves at constant speed along its waypoints.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }

    public struct PathOptions : IPlugOptions
    {
        public PathMode mode;
        public OrientType orientType;
        public AxisConstraint lockPositionAxis, lockRotationAxis;
        public bool isClosedPath;
        public Vector3 lookAtPosition;
        public Transform lookAtTransform;
        public float lookAhead;
        public bool hasCustomForwardDirection;
        public Quaternion forward;
        public bool useLocalPosition;
        public Transform parent;
        public bool isRigidbody;
        public void Reset()
        {
            mode = PathMode.Ignore; orientType = OrientType.None; lockPositionAxis = lockRotationAxis = AxisConstraint.None; isClosedPath = false;
            lookAtPosition = Vector3.zero; lookAtTransform = null; lookAhead = 0; hasCustomForwardDirection = false; forward = Quaternion.identity;
            useLocalPosition = false; parent = null; isRigidbody = false;
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    [Serializable]
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public int subdivisions;
        public Vector3[] wps;
        public float length;
        public float[] wpLengths;
        public bool isFinalized;
        internal Color? gizmoColor;
        private Vector3[] m_Points;
        private float[] m_Cumulative;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment, Color? gizmoColor = null)
        {
            this.type = type;
            this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
            this.gizmoColor = gizmoColor;
            AssignWaypoints(waypoints);
        }

        internal Path() { }

        public void AssignWaypoints(IList<Vector3> newWps)
        {
            wps = new Vector3[newWps == null ? 0 : newWps.Count];
            for (int i = 0; i < wps.Length; i++) wps[i] = newWps[i];
            isFinalized = false;
        }

        // Samples the curve into a polyline and measures it, so points can be found by distance.
        internal void FinalizePath(bool isClosedPath)
        {
            var list = new List<Vector3>(wps);
            if (isClosedPath && list.Count > 1) list.Add(list[0]);
            var points = new List<Vector3>();
            // Every non-linear type, CubicBezier included, is sampled here as a Catmull-Rom spline
            // through the waypoints. DOTween reads CubicBezier waypoints as groups of a waypoint
            // and its control points.
            if (type == PathType.Linear || list.Count < 3) points.AddRange(list);
            else
            {
                for (int seg = 0; seg < list.Count - 1; seg++)
                {
                    Vector3 p0 = list[Math.Max(0, seg - 1)], p1 = list[seg], p2 = list[seg + 1], p3 = list[Math.Min(list.Count - 1, seg + 2)];
                    if (isClosedPath) { if (seg == 0) p0 = list[list.Count - 2]; if (seg + 2 >= list.Count) p3 = list[1]; }
                    int steps = Math.Max(4, subdivisionsXSegment);
                    for (int s = 0; s < steps; s++)
                    {
                        float t = s / (float)steps, t2 = t * t, t3 = t2 * t;
                        points.Add(0.5f * ((2 * p1) + (-p0 + p2) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (-p0 + 3 * p1 - 3 * p2 + p3) * t3));
                    }
                }
                points.Add(list[list.Count - 1]);
            }
            m_Points = points.ToArray();
            m_Cumulative = new float[m_Points.Length];
            for (int i = 1; i < m_Points.Length; i++) m_Cumulative[i] = m_Cumulative[i - 1] + Vector3.Distance(m_Points[i - 1], m_Points[i]);
            length = m_Points.Length == 0 ? 0 : m_Cumulative[m_Points.Length - 1];
            // wpLengths is only sized here and left at zero for each waypoint, whereas DOTween
            // fills it with the length of each waypoint's segment.
            wpLengths = new float[Math.Max(0, list.Count)];
            subdivisions = m_Points.Length;
            isFinalized = true;
        }

        // The point at perc (0..1) of the path's length.
        public Vector3 GetPoint(float perc, bool convertToConstantPerc = false)
        {
            if (!isFinalized) FinalizePath(false);
            if (m_Points.Length == 0) return Vector3.zero;
            if (m_Points.Length == 1 || length <= 0) return m_Points[0];
            if (perc <= 0) return m_Points[0];
            if (perc >= 1) return m_Points[m_Points.Length - 1];
            // convertToConstantPerc is ignored: perc is always mapped by arc length, so movement
            // is at constant speed. In DOTween a false value applies perc straight to the curve
            // parameter.
            float dist = perc * length;
            int i = Array.BinarySearch(m_Cumulative, dist);
            if (i >= 0) return m_Points[i];
            i = ~i;
            float segment = m_Cumulative[i] - m_Cumulative[i - 1];
            float f = segment <= 0 ? 0 : (dist - m_Cumulative[i - 1]) / segment;
            return Vector3.Lerp(m_Points[i - 1], m_Points[i], f);
        }

        internal Path CloneIncremental(int loopIncrement)
        {
            var clone = new Path { type = type, subdivisionsXSegment = subdivisionsXSegment, gizmoColor = gizmoColor };
            Vector3 shift = wps.Length == 0 ? Vector3.zero : (wps[wps.Length - 1] - wps[0]) * loopIncrement;
            var moved = new Vector3[wps.Length];
            for (int i = 0; i < wps.Length; i++) moved[i] = wps[i] + shift;
            clone.AssignWaypoints(moved);
            return clone;
        }
    }
}

namespace DG.Tweening.Plugins
{
    public class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        private static PathPlugin s_Instance;
        public static ABSTweenPlugin<Vector3, Path, PathOptions> Get() { return s_Instance ?? (s_Instance = new PathPlugin()); }

        public override void Reset(TweenerCore<Vector3, Path, PathOptions> t) { t.plugOptions.Reset(); }
        public override void SetFrom(TweenerCore<Vector3, Path, PathOptions> t, bool isRelative) { Debug.LogWarning("DOTween: path tweens can't be FROM tweens"); }
        public override Path ConvertToStartValue(TweenerCore<Vector3, Path, PathOptions> t, Vector3 value) { return t.endValue; }
        public override void SetRelativeEndValue(TweenerCore<Vector3, Path, PathOptions> t) { }

        // The path starts at the target's current position; relative paths are offset by it.
        public override void SetChangeValue(TweenerCore<Vector3, Path, PathOptions> t)
        {
            Vector3 current = t.getter();
            var points = new List<Vector3> { current };
            foreach (var wp in t.endValue.wps) points.Add(t.isRelative ? wp + current : wp);
            t.endValue.AssignWaypoints(points);
            t.endValue.FinalizePath(t.plugOptions.isClosedPath);
            t.startValue = t.endValue;
            t.changeValue = t.endValue;
        }

        public override float GetSpeedBasedDuration(PathOptions options, float unitsXSecond, Path changeValue) { return changeValue.length / unitsXSecond; }

        public override void EvaluateAndApply(PathOptions options, Tween t, bool isRelative, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float elapsed, Path startValue, Path changeValue, float duration, bool usingInversePosition, int incrementalLoops)
        {
            Path path = changeValue;
            if (incrementalLoops > 0) { path = changeValue.CloneIncremental(incrementalLoops); path.FinalizePath(options.isClosedPath); }
            // Only the position is set. The orientation options (orientType, look-at transform or
            // position, lookAhead, locked rotation axes, custom forward) are not read here,
            // whereas DOTween turns the target along the path or towards the look-at point.
            Vector3 point = path.GetPoint(Ease(t, elapsed, duration), true);
            if (options.lockPositionAxis != AxisConstraint.None)
            {
                Vector3 current = getter();
                if ((options.lockPositionAxis & AxisConstraint.X) != 0) point.x = current.x;
                if ((options.lockPositionAxis & AxisConstraint.Y) != 0) point.y = current.y;
                if ((options.lockPositionAxis & AxisConstraint.Z) != 0) point.z = current.z;
            }
            setter(point);
        }
    }
}
