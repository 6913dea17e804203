// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): the UIPrimitiveBase graphic and the part of UICircle that the project's copy lacks.
namespace UnityEngine.UI.Extensions
{
    /// <summary>Base of the primitive graphics (circle, diamond graph) that build their own mesh.</summary>
    public class UIPrimitiveBase : MaskableGraphic
    {
        /// <summary>One vertex per point, in the graphic's colour, with the matching texture coordinate.</summary>
        protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
        {
            var vbo = new UIVertex[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                UIVertex vert = UIVertex.simpleVert;
                vert.color = color;
                vert.position = vertices[i];
                vert.uv0 = uvs[i];
                vbo[i] = vert;
            }
            return vbo;
        }
    }

    public partial class UICircle
    {
        /// <summary>
        /// One quad of the ring at the given angle: from the previous outer point to the outer point
        /// at this angle, then (filled) to the centre or (a line) to the inner point at this angle
        /// and back to the previous inner point. The points at this angle become the previous ones.
        /// </summary>
        private void StepThroughPointsAndFill(float outer, float inner, ref Vector2 prevOuter, ref Vector2 prevInner,
            out Vector2 pos0, out Vector2 pos1, out Vector2 pos2, out Vector2 pos3, float cos, float sin)
        {
            pos0 = prevOuter;
            pos1 = new Vector2(outer * cos, outer * sin);
            if (Fill)
            {
                pos2 = Vector2.zero;
                pos3 = Vector2.zero;
            }
            else
            {
                pos2 = new Vector2(inner * cos, inner * sin);
                pos3 = prevInner;
            }
            prevOuter = pos1;
            prevInner = pos2;
        }
    }
}
