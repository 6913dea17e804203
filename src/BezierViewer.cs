/*
 * Component with only serialized settings and no methods. ProgramAnimationCollections reads just
 * its ControlledAnimation field, to register that asset under its lowercased name.
 */
using UnityEngine;

public class BezierViewer : MonoBehaviour {
    public int ControledLod = -1;
    public int Count = 52;
    public bool IsDrawSpline = true;
    public float SplineThickness = 8f;
    public float EndPointSize = 0.5f;
    public Color SplineColor = new Color(0.8f, 0.6f, 0.8f);
    public bool DrawPointElement = true;

    public int StepsCount = 1;
    public ProgramAnimation ControlledAnimation;
    public Bezier Curve;

    public bool DrawTimeElement = false;
    public bool DrawPreview = false;
    public GameObject PreviewObject;
    public bool FillPreview = false;
    public float Time;
    public bool HaveRotateVectors = false;

    public Vector3 StartPoint;
    public Vector3 EndPoint;
}
