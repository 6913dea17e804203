/*
 * Each time it is enabled, in edit mode as well as play mode, loads the object registered for
 * _element through ResourcesSystem. The object is put on the SpriteRenderer when it is a Sprite.
 */
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace UI.Helper
{
    [RequireComponent(typeof (SpriteRenderer))]
    [ExecuteInEditMode]
    public class SpriteRendereSetResource : MonoBehaviour
    {
        [SerializeField]
        private ElementCategory _element;

        void OnEnable()
        {
            SetSprite(ResourcesSystem.GetObject(_element) as Sprite);
        }

        void SetSprite(Sprite sprite)
        {
            // A missing object, or one that is not a Sprite, leaves the current sprite in place.
            if (sprite == null)
            {
                return;
            }
            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }
}
