/*
 * Gives a UI Image a blend mode. On enable it builds a new material from the hidden blend shader
 * and assigns it to the Image. It then turns every blend keyword off and turns on the one mapped
 * from the serialized mode. Awake caches the Image that OnEnable and OnDisable use, and disabling
 * gives the Image back the default UI material. Reload runs OnEnable again, so a changed mode is
 * applied to a new material.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Scripts.UI.Extensions.UiBlend.Scripts {
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    public class Blend : MonoBehaviour {
        /// <summary>
        /// Keyword strings passed to Material.EnableKeyword and DisableKeyword, one for each
        /// BlendMode value.
        /// </summary>
        private static class Keywords {
            public const string Multiplay = "MULTIPLAY_BLEND_MODE";
            public const string Screen = "SCREEN_BLEND_MODE";
            public const string Darken = "DARKEN_BLEND_MODE";
            public const string Overlay = "OVERLAY_BLEND_MODE";

            public const string SoftLight = "SOFT_LIGHT_BLEND_MODE";
            public const string HardLight = "HARD_LIGHT_BLEND_MODE";

            public const string VividLight = "VIVID_LIGHT_BLEND_MODE";
            public const string LinearLight = "LINEAR_LIGHT_BLEND_MODE";
            public const string PinLight = "PIN_LIGHT_BLEND_MODE";
            public const string HardMix = "HARD_MIX_BLEND_MODE";

            public const string Difference = "DIFFERENCE_BLEND_MODE";
            public const string Exclusion = "EXCLUSION_BLEND_MODE";

            public const string Subtract = "SUBTRACT_BLEND_MODE";
            public const string Divide = "DIVIDE_BLEND_MODE";

            public const string ColorBurn = "COLOR_BURN_BLEND_MODE";
            public const string DivLinearBurnide = "LINEAR_BURN_BLEND_MODE";
            public const string DarkerColor = "DARKER_COLOR_BLEND_MODE";

            public const string Lighten = "LIGHTEN_BLEND_MODE";
            public const string ColorDodge = "COLOR_DODGE_BLEND_MODE";
            public const string LinearDodge = "LINEAR_DODGE_BLEND_MODE"; 
            public const string LighterColor = "LIGHTER_COLOR_BLEND_MODE";

            /// <summary>
            /// Disables all twenty-one keywords, so only the keyword enabled right after this stays
            /// on, whatever the material had on before.
            /// </summary>
            public static void Reset(Material mat) {
                mat.DisableKeyword(Multiplay);
                mat.DisableKeyword(Screen);
                mat.DisableKeyword(Darken);
                mat.DisableKeyword(Overlay);

                mat.DisableKeyword(SoftLight);
                mat.DisableKeyword(HardLight);

                mat.DisableKeyword(VividLight);
                mat.DisableKeyword(LinearLight);
                mat.DisableKeyword(PinLight);
                mat.DisableKeyword(HardMix);
                
                mat.DisableKeyword(Difference);
                mat.DisableKeyword(Exclusion);
                
                mat.DisableKeyword(Subtract);
                mat.DisableKeyword(Divide);

                mat.DisableKeyword(ColorBurn);
                mat.DisableKeyword(DivLinearBurnide);
                mat.DisableKeyword(DarkerColor);
                
                mat.DisableKeyword(Lighten); 
                mat.DisableKeyword(ColorDodge);
                mat.DisableKeyword(LinearDodge);
                mat.DisableKeyword(LighterColor);
            }
        }
        
        
        /// <summary>
        /// Unity stores this field as its integer value, so inserting or reordering members changes
        /// which mode existing objects load with.
        /// </summary>
        public enum BlendMode {
            Multiplay,
            Screen,
            Darken,
            Overlay,
            
            SoftLight,
            HardLight,
            
            VividLight,
            LinearLight,
            PinLight,
            HardMix,
            
            Difference,
            Exclusion,
            
            Subtract,
            Divide,
            
            ColorBurn,
            DivLinearBurnide,
            DarkerColor,
            
            Lighten,
            ColorDodge,
            LighterColor,
            LinearDodge,
        }

        [SerializeField]
        private BlendMode _blendMode;
        
        private Image _image;

        /// <summary>
        /// Maps each of the 21 BlendMode values to its keyword. OnEnable indexes it directly, so a
        /// mode with no entry would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<BlendMode, string> _keywords = new Dictionary<BlendMode, string> {
            {BlendMode.Overlay, Keywords.Overlay},
            {BlendMode.Darken, Keywords.Darken},
            {BlendMode.Multiplay, Keywords.Multiplay},
            {BlendMode.Screen, Keywords.Screen},
            {BlendMode.SoftLight, Keywords.SoftLight},
            {BlendMode.HardLight, Keywords.HardLight},
            {BlendMode.VividLight, Keywords.VividLight},
            {BlendMode.LinearLight, Keywords.LinearLight},
            {BlendMode.PinLight, Keywords.PinLight},
            {BlendMode.HardMix, Keywords.HardMix},
            {BlendMode.Difference, Keywords.Difference},
            {BlendMode.Exclusion, Keywords.Exclusion},
            {BlendMode.Subtract, Keywords.Subtract},
            {BlendMode.Divide, Keywords.Divide},
            {BlendMode.ColorBurn, Keywords.ColorBurn},
            {BlendMode.DivLinearBurnide, Keywords.DivLinearBurnide},
            {BlendMode.DarkerColor, Keywords.DarkerColor},
            {BlendMode.Lighten, Keywords.Lighten},
            {BlendMode.ColorDodge, Keywords.ColorDodge},
            {BlendMode.LighterColor, Keywords.LighterColor},
            {BlendMode.LinearDodge, Keywords.LinearDodge},
                
        };
        
        /// <summary>
        /// Reapplies the current mode by running OnEnable again, which creates a new material
        /// instead of editing the old one.
        /// </summary>
        [EditorButtonAttribute]
        private void Reload() { OnEnable(); }
        
        /// <summary>
        /// Runs before OnEnable, so _image is set by the time OnEnable and OnDisable use it. With
        /// ExecuteInEditMode this also happens in the editor.
        /// </summary>
        public void Awake() {
            _image = GetComponent<Image>();
        }

        /// <summary>
        /// Puts back the shared default UI material, so the Image draws without the blend shader
        /// while disabled.
        /// </summary>
        private void OnDisable() {
            _image.material = Graphic.defaultGraphicMaterial;
        }
        
        private void OnEnable() {
            // Each call creates a new material named Blend, so the mode applies only to this Image
            // and not to a shared asset.
            var mat = new Material(Shader.Find("Hidden/UI/BlendImageShader")) { name = "Blend" };
            _image.material = mat;

            // Turning every keyword off before enabling one leaves a single blend keyword active
            // on the material.
            Keywords.Reset(mat);
            mat.EnableKeyword(_keywords[_blendMode]);
        }
    }
}
