/*
 * Renders an Image through a copy of its base material that uses the
 * "UI/Unlit/GrayScaleStencilBack_noGrab" shader. Enabling or disabling marks the material dirty,
 * so the Graphic asks GetModifiedMaterial again. That returns the base material while inactive and
 * a fresh grayscale copy while active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.ImageEffects
{
    [RequireComponent(typeof(Image))]
    public class GrayscaleModificator : UIBehaviour, IMaterialModifier
    {
        private const string ShaderName = "UI/GradientColor";
        private Material m_RenderMaterial;
        private Graphic m_Graphic;

        private Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                {
                    m_Graphic = GetComponent<Graphic>();
                }
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            graphic.SetMaterialDirty();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            graphic.SetMaterialDirty();
        }

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            if (!IsActive())
            {
                return baseMaterial;
            }

            // The copy from the previous request is destroyed before a new one is made, with
            // DestroyImmediate outside play mode.
            if (m_RenderMaterial != null)
            {
                if (Application.isPlaying) Destroy(m_RenderMaterial);
                else DestroyImmediate(m_RenderMaterial);
            }
            // HideAndDontSave keeps the copy out of the hierarchy and out of saved scenes.
            m_RenderMaterial = new Material(baseMaterial)
            {
                name = "GrayscaleModificator",
                hideFlags = HideFlags.HideAndDontSave,
                shader = Shader.Find("UI/Unlit/GrayScaleStencilBack_noGrab")
            };

            return m_RenderMaterial;
        }
    }
}
