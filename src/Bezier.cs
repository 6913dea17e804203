/*
 * Evaluates a cubic Bezier segment whose control points are stored as offsets from their end
 * points, so a handle moves with its end point. The GetPoint overloads share one formula and
 * differ only in the end points used, and GetNormalFromPoint samples the first overload twice.
 */
using UnityEngine;

[System.Serializable]
public class Bezier {
    [SerializeField] public Vector3 StartPoint;
    [SerializeField] public Vector3 StartController;
    [SerializeField] public Vector3 EndController;
    [SerializeField] public Vector3 EndPoint;
    // Вращение указывает перпендикулярную поверхность траектории движения в которой необходимо выполнить вращение
    // Необходимость установки вращения связана с тем что движение можно в двух поверхностях - застывших и динамичных
    [SerializeField] public Vector3 NormalRotation;
    /// <summary>
    /// Parameter step for the forward difference in GetNormalFromPoint.
    /// </summary>
    [SerializeField] public float NormalStep = 0.01f;

    public Vector3 GetPoint(float t) {
        // Zero handles switch to Lerp, which moves at constant speed. The cubic with zero handles
        // lies on the same line but eases: at t = 0.25 it covers 0.15625 of the way instead of
        // 0.25.
        if (EndController == Vector3.zero && StartController == Vector3.zero)
            return Vector3.Lerp(StartPoint, EndPoint, t);

        var u = 1f - t;
        var tt = t * t;
        var uu = u * u;
        var uuu = uu * u;
        var ttt = tt * t;

        var p = uuu * StartPoint; //first term
        p += 3 * uu * t * (StartPoint + StartController); //second term
        p += 3 * u * tt * (EndPoint + EndController); //third term
        p += ttt * EndPoint; //fourth term

        return p;
    }

    /// <summary>
    /// Example: start x 2, end x 10 and x = (1, 3) run from x 3 to x 7, and the handles follow the
    /// shifted ends.
    /// </summary>
    public Vector3 GetPoint(float t, Vector2 x) {
        var startPoint = StartPoint;
        var endPoint = EndPoint;
        startPoint.x += x.x;
        endPoint.x -= x.y;

        if (EndController == Vector3.zero && StartController == Vector3.zero)
            return Vector3.Lerp(startPoint, endPoint, t);

        var u = 1f - t;
        var tt = t * t;
        var uu = u * u;
        var uuu = uu * u;
        var ttt = tt * t;

        var p = uuu * startPoint; //first term
        p += 3 * uu * t * (startPoint + StartController); //second term
        p += 3 * u * tt * (endPoint + EndController); //third term
        p += ttt * endPoint; //fourth term

        return p;
    }

    /// <summary>
    /// Uses the given ends together with this curve's handle offsets.
    /// </summary>
    public Vector3 GetPoint(float t, Vector3 start, Vector3 end) {
        if (EndController == Vector3.zero && StartController == Vector3.zero)
            return Vector3.Lerp(start, end, t);

        var u = 1f - t;
        var tt = t * t;
        var uu = u * u;
        var uuu = uu * u;
        var ttt = tt * t;

        var p = uuu * start; //first term
        p += 3 * uu * t * (start + StartController); //second term
        p += 3 * u * tt * (end + EndController); //third term
        p += ttt * end; //fourth term

        return p;
    }

    /// <summary>
    /// Takes the chord to time + NormalStep and crosses it with NormalRotation. The result is zero
    /// when the two are parallel, and its length grows with the step.
    /// </summary>
    public Vector3 GetNormalFromPoint(float time) {
        var p = GetPoint(time);
        var pn = GetPoint(time + NormalStep);
        var direction = pn - p;
        return Vector3.Cross(direction, NormalRotation);
    }

    /// <summary>
    /// The copy keeps a zero NormalRotation and the default NormalStep, and CopyFrom likewise
    /// leaves those two untouched.
    /// </summary>
    public Bezier Copy() =>
        new Bezier {
            EndPoint = EndPoint,
            StartPoint = StartPoint,
            StartController = StartController,
            EndController = EndController
        };

    public void CopyFrom(Bezier b) {
        StartPoint = b.StartPoint;
        EndPoint = b.EndPoint;
        StartController = b.StartController;
        EndController = b.EndController;
    }
}
