/*
 * Draws a full or partial circle as a run of quads sized from the rect's width and pivot.
 * OnPopulateMesh either steps in whole fixed-angle segments or spreads the segment count evenly
 * over the filled arc. Each step passes the angle's cosine and sine to StepThroughPointsAndFill,
 * and the previous outer and inner points are carried through lastOuterVertex and lastInnerVertex.
 * The property setters call SetAllDirty so the mesh is rebuilt.
 */
namespace UnityEngine.UI.Extensions
{
  [AddComponentMenu("UI/Extensions/Primitives/UI Circle")]
  public partial class UICircle : UIPrimitiveBase
  {
    [Tooltip("Should the primitive fill draw by segments or absolute percentage")]
    public bool FixedToSegments;

    [Tooltip("The circular fill percentage of the primitive, affected by FixedToSegments")]
    [Range(0, 100)]
    [SerializeField]
    int m_fillPercent = 100;

    /// <summary>
    /// This setter bypasses the 0–100 Range attribute, which limits values only in the Inspector.
    /// </summary>
    public int FillPercent
    {
      get { return m_fillPercent; }
      set { m_fillPercent = value; SetAllDirty(); }
    }

    [Tooltip("Draw the primitive filled or as a line")]
    [SerializeField]
    bool m_fill = true;

    public bool Fill
    {
      get { return m_fill; }
      set { m_fill = value; SetAllDirty(); }
    }

    [Tooltip("If not filled, the thickness of the primitive line")]
    [SerializeField]
    float m_thickness = 5;

    public float Thickness
    {
      get { return m_thickness; }
      set { m_thickness = value; SetAllDirty(); }
    }


    /// <summary>
    /// Keeps the line thickness at no more than half the width each frame; this clamp doesn't mark
    /// the graphic dirty.
    /// </summary>
    void Update()
    {
      m_thickness = Mathf.Clamp(m_thickness, 0, rectTransform.rect.width / 2);
    }

    [Tooltip("The number of segments to draw the primitive, more segments = smoother primitive")]
    [Range(0, 360)]
    [SerializeField]
    int m_segments = 360;

    public int Segments
    {
      get { return m_segments; }
      set { m_segments = value; SetAllDirty(); }
    }


    protected override void OnPopulateMesh(VertexHelper vh)
    {
      float outer = -rectTransform.pivot.x * rectTransform.rect.width;
      // Radii are negative offsets from the pivot: width 100 with pivot x 0.5 gives outer −50 and,
      // with thickness 5, inner −45.
      float inner = -rectTransform.pivot.x * rectTransform.rect.width + m_thickness;
      vh.Clear();
      Vector2 lastOuterVertex = Vector2.zero;
      Vector2 lastInnerVertex = Vector2.zero;
      Vector2 uv0 = new Vector2(0, 0);
      Vector2 uv1 = new Vector2(0, 1);
      Vector2 uv2 = new Vector2(1, 1);
      Vector2 uv3 = new Vector2(1, 0);
      Vector2 pos0;
      Vector2 pos1;
      Vector2 pos2;
      Vector2 pos3;

      if (FixedToSegments == true)
      {
        float fillPercent = m_fillPercent / 100.0f;
        float degrees = 360f / m_segments;
        // Counts the whole segments to draw; 360 segments at 50% give (int)(361 × 0.5) = 180
        // quads, each one degree further round.
        int fillTo = (int)((m_segments + 1) * fillPercent);

        for (int i = 0; i < fillTo; i++)
        {
          float rads = Mathf.Deg2Rad * (i * degrees);
          float cos = Mathf.Cos(rads);
          float sin = Mathf.Sin(rads);

          // In this mode every quad gets the full 0–1 UV square.
          uv0 = new Vector2(0, 1);
          uv1 = new Vector2(1, 1);
          uv2 = new Vector2(1, 0);
          uv3 = new Vector2(0, 0);

          StepThroughPointsAndFill(outer, inner, ref lastOuterVertex, ref lastInnerVertex, out pos0, out pos1, out pos2, out pos3, cos,sin);

          vh.AddUIVertexQuad(SetVbo(new[] { pos0, pos1, pos2, pos3 }, new[] { uv0, uv1, uv2, uv3 }));
        }
      }
      else
      {
        float w = rectTransform.rect.width;
        float h = rectTransform.rect.height;
        float fillPercent = m_fillPercent / 100.0f;
        // The step angle shrinks with the fill, so the segments + 1 quads always span the filled
        // arc; 360 segments at 25% step by π/720 radians.
        float maxRadians = (fillPercent * 2 * Mathf.PI) / m_segments;
        float currentRadians = 0;

        for (int i = 0; i < m_segments + 1; i++)
        {

          float currentCos = Mathf.Cos(currentRadians);
          float currentSin = Mathf.Sin(currentRadians);

          StepThroughPointsAndFill(outer, inner, ref lastOuterVertex, ref lastInnerVertex, out pos0, out pos1, out pos2, out pos3, currentCos, currentSin);

          // Maps vertex positions into 0–1 texture space across the rect, so a vertex at (0, 0)
          // samples (0.5, 0.5).
          uv0 = new Vector2((pos0.x / w) + 0.5f, (pos0.y / h) + 0.5f);
          uv1 = new Vector2((pos1.x / w) + 0.5f, (pos1.y / h) + 0.5f);
          uv2 = new Vector2((pos2.x / w) + 0.5f, (pos2.y / h) + 0.5f);
          uv3 = new Vector2((pos3.x / w) + 0.5f, (pos3.y / h) + 0.5f);

          vh.AddUIVertexQuad(SetVbo(new[] { pos0, pos1, pos2, pos3 }, new[] { uv0, uv1, uv2, uv3 }));

          currentRadians += maxRadians;
        }
      }
    }
  }
}
