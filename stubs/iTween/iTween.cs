// Stand-in for iTween (tweening library): the path helpers the code calls, on a Catmull-Rom spline through the points.
using UnityEngine;

public class iTween
{
    private const int SamplesPerSection = 20;

    /// <summary>
    /// The point at percent (0..1) along a smooth curve through every point of the path.
    /// </summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path == null || path.Length == 0) return Vector3.zero;
        if (path.Length == 1) return path[0];
        return Interpolate(ControlPoints(path), Mathf.Clamp01(percent));
    }

    /// <summary>
    /// Length of the curve through the path, measured over short straight steps.
    /// </summary>
    public static float PathLength(Vector3[] path)
    {
        if (path == null || path.Length < 2) return 0f;
        var points = ControlPoints(path);
        int steps = (path.Length - 1) * SamplesPerSection;
        float length = 0f;
        Vector3 previous = Interpolate(points, 0f);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 current = Interpolate(points, i / (float)steps);
            length += Vector3.Distance(previous, current);
            previous = current;
        }
        return length;
    }

    /// <summary>
    /// Draws the curve as debug lines in the given colour.
    /// </summary>
    public static void DrawPathGizmos(Vector3[] path, Color color)
    {
        if (path == null || path.Length < 2) return;
        var points = ControlPoints(path);
        int steps = (path.Length - 1) * SamplesPerSection;
        Vector3 previous = Interpolate(points, 0f);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 current = Interpolate(points, i / (float)steps);
            Debug.DrawLine(previous, current, color);
            previous = current;
        }
    }

    /// <summary>
    /// The path with one extra point mirrored past each end, so the curve starts and ends on the
    /// path's first and last points.
    /// </summary>
    private static Vector3[] ControlPoints(Vector3[] path)
    {
        var points = new Vector3[path.Length + 2];
        System.Array.Copy(path, 0, points, 1, path.Length);
        points[0] = path[0] + (path[0] - path[1]);
        points[points.Length - 1] = path[path.Length - 1] + (path[path.Length - 1] - path[path.Length - 2]);
        return points;
    }

    private static Vector3 Interpolate(Vector3[] points, float t)
    {
        int sections = points.Length - 3;
        int section = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - section;

        Vector3 a = points[section];
        Vector3 b = points[section + 1];
        Vector3 c = points[section + 2];
        Vector3 d = points[section + 3];

        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
                       + (2f * a - 5f * b + 4f * c - d) * (u * u)
                       + (-a + c) * u
                       + 2f * b);
    }
}
