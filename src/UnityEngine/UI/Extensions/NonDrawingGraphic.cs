using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A raycast target that draws nothing, useful for catching input over an empty area.
    /// </summary>
    [AddComponentMenu("Layout/Extensions/NonDrawingGraphic")]
    [DisallowMultipleComponent]
    public class NonDrawingGraphic : MaskableGraphic
    {
        /// <summary>
        /// Left empty so the graphic is never queued for a material or mesh rebuild.
        /// </summary>
        public override void SetMaterialDirty()
        {
        }

        public override void SetVerticesDirty()
        {
        }

        /// Probably not necessary since the chain of calls `Rebuild()`->`UpdateGeometry()`->`DoMeshGeneration()`->`OnPopulateMesh()` won't happen; so here really just as a fail-safe.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            return;
        }
    }
}
