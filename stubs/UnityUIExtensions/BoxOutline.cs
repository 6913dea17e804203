// Stand-in for the BoxOutline UI mesh effect (used with Unity UI Extensions): an outline made of shadow copies over a box of offsets.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the graphic's mesh again, tinted with effectColor, at every offset of a grid spanning
/// ±effectDistance with halfSampleCountX/Y steps on each side, under the graphic itself.
/// </summary>
public class BoxOutline : Shadow
{
    private const int MaxHalfSampleCount = 20;

    [SerializeField] private int m_HalfSampleCountX = 1;
    [SerializeField] private int m_HalfSampleCountY = 1;

    protected BoxOutline() { }

    public int halfSampleCountX
    {
        get { return m_HalfSampleCountX; }
        set { m_HalfSampleCountX = Mathf.Clamp(value, 1, MaxHalfSampleCount); if (graphic != null) graphic.SetVerticesDirty(); }
    }

    public int halfSampleCountY
    {
        get { return m_HalfSampleCountY; }
        set { m_HalfSampleCountY = Mathf.Clamp(value, 1, MaxHalfSampleCount); if (graphic != null) graphic.SetVerticesDirty(); }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive()) return;
        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        // Each shadow pass turns the current copy of the graphic into a shadow and appends the
        // graphic again after it, so the graphic ends up drawn last, on top.
        int start = 0, end = verts.Count;
        float stepX = effectDistance.x / m_HalfSampleCountX, stepY = effectDistance.y / m_HalfSampleCountY;
        for (int x = -m_HalfSampleCountX; x <= m_HalfSampleCountX; x++)
        {
            for (int y = -m_HalfSampleCountY; y <= m_HalfSampleCountY; y++)
            {
                if (x == 0 && y == 0) continue;
                ApplyShadowZeroAlloc(verts, effectColor, start, end, stepX * x, stepY * y);
                start = end;
                end = verts.Count;
            }
        }
        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
