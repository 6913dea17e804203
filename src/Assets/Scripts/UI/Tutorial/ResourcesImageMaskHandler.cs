/*
 * Adds a child "Mask" image to an object that carries a ResourcesImage, copying its sprite and
 * image type and giving it a shared mask material loaded once from resources. The child stretches
 * over the parent's rect, sits at a configured local z, ignores raycasts and starts active or
 * inactive as set in the inspector. When the console option is enabled, a variable in the
 * tutor_mask console menu lets the z value be tuned at run time.
 */
using UnityEngine;
using UnityEngine.UI;

using Helpers.LunarDebugHelper;
using Helpers.LunarDebugHelper.Elements;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UINavigator.Core;
using Assets.Scripts.UI.Views;
using Zentenex.Helper;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Lobby.CreateGame;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.Scripts.UI.Views.Lobby.Profile;

using GameTableCore.Systems;
using GameTableUI.Activities.GameActivity;
using LunarConsolePlugin;

namespace Assets.Scripts.UI.Tutorial
{
    [RequireComponent(typeof(ResourcesImage))]
    class ResourcesImageMaskHandler : MonoBehaviour
    {
        static Material _UiMask;
        /// <summary>
        /// Loaded lazily on first use and cached in a static field, so every instance shares one
        /// material.
        /// </summary>
        static Material uiMask
        {
            get
            {
                if (_UiMask == null)
                    _UiMask = (Material)ResourcesSystem.GetObject(new ElementCategory("mask_material", "UIMask"));
                return _UiMask;
            }
        }

        [SerializeField]
        private bool _isInitiallyActive;

        [SerializeField]
        private float _defZPosition;

        GameObject _mask;

        [SerializeField]
        private bool _inConsoleSetting;
        [SerializeField, ConditionalHide(nameof(_inConsoleSetting), true)]
        private string _inConsoleName;

        public void Start()
        {
            _mask = new GameObject("Mask", typeof(RectTransform), typeof(Image));
            _mask.transform.SetParent(transform, false);

            var image = gameObject.GetComponent<ResourcesImage>();
            var maskImage = _mask.GetComponent<Image>();
            // Sprite and type are copied once in Start; later changes to the ResourcesImage are
            // not mirrored on the mask.
            maskImage.sprite = image.sprite;
            maskImage.material = uiMask;
            maskImage.type = image.type;

            // Raycasts are off so the mask does not intercept clicks meant for objects beneath it.
            maskImage.raycastTarget = false;


            var rt = (RectTransform)_mask.transform;
            // Anchors from 0 to 1 with zero offsets make the mask fill the parent rect exactly.
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);
            rt.offsetMin = rt.offsetMax = Vector2.zero;

            // Only z changes, keeping the x and y that the anchors produced.
            var pos = rt.localPosition;
            pos.z = _defZPosition;
            rt.localPosition = pos;

            _mask.SetActive(_isInitiallyActive);


            if (_inConsoleSetting)
            {
                // Registers a non-archived float console variable named _inConsoleName, starting
                // at _defZPosition, whose changes call OnChange.
                LunarNavigator.GetMenu("tutor_mask").Elements
                    .Add(new LunarField(_inConsoleName, new LunarConsolePlugin.CVar(_inConsoleName, _defZPosition, CFlags.NoArchive)
                    .AddDelegate(OnChange)));
            }
        }

        void OnChange(CVar cvar)
        {
            // Writes the console value into this object's own local z.
            var pos = transform.localPosition;
            pos.z = cvar.FloatValue;
            transform.localPosition = pos;
        }
    }
}
