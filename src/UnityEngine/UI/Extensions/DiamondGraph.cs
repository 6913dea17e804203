/*
 * Draws a diamond from four vertices on the local axes. Each vertex sits at half the rect's width
 * times its own 0–1 value: A left, B up, C right and D down. The vertices are joined as two
 * triangles.
 */
namespace UnityEngine.UI.Extensions
{
  [AddComponentMenu("UI/Extensions/Primitives/Diamond Graph")]
  public class DiamondGraph : UIPrimitiveBase
  {
    [SerializeField]
    float m_a = 1;

    [SerializeField]
    float m_b = 1;

    [SerializeField]
    float m_c = 1;

    [SerializeField]
    float m_d = 1;

    /// <summary>
    /// These setters don't mark the graphic dirty, and OnPopulateMesh clamps the values to 0–1 and
    /// stores them back, so a new value shows only on the next rebuild.
    /// </summary>
    public float A { get { return m_a; } set { m_a = value; } }
    public float B { get { return m_b; } set { m_b = value; } }
    public float C { get { return m_c; } set { m_c = value; } }
    public float D { get { return m_d; } set { m_d = value; } }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        //Graph point values are % based, 0-1

        vh.Clear();

        // The vertical reach also uses the width, so in a 200-wide rect a value of 0.5 puts its
        // vertex 50 units from the pivot.
        float colliderSize = rectTransform.rect.width / 2;

        // Clamp Values
        m_a = System.Math.Min(1, System.Math.Max(0, m_a));
        m_b = System.Math.Min(1, System.Math.Max(0, m_b));
        m_c = System.Math.Min(1, System.Math.Max(0, m_c));
        m_d = System.Math.Min(1, System.Math.Max(0, m_d));

        Color32 color32 = color;

        vh.AddVert(new Vector3(-colliderSize * m_a, 0), color32, new Vector2(0f, 0f));
        vh.AddVert(new Vector3(0, colliderSize * m_b), color32, new Vector2(0f, 1f));
        vh.AddVert(new Vector3(colliderSize * m_c, 0), color32, new Vector2(1f, 1f));
        vh.AddVert(new Vector3(0, -colliderSize * m_d), color32, new Vector2(1f, 0f));

        vh.AddTriangle(0, 1, 2);
        vh.AddTriangle(2, 3, 0);
    }

  }
}
