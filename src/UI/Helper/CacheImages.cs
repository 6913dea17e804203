/*
 * Reloads ResourcesImage components through a callback handed to
 * InstanceBase<ResourcesSystem>.Execute. RebindResourceImagesInHierarchy reloads every
 * ResourcesImage under its GameObject and then removes itself. ResourceImageRebindOnInitialize
 * reloads only its own image, only when that image has no sprite at Start, and removes itself in
 * Start either way.
 */
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;

namespace UI.Helper
{
    public class RebindResourceImagesInHierarchy : MonoBehaviour
    {
        void Start()
        {
            InstanceBase<ResourcesSystem>.Execute(() =>
        {
                ResourcesImage[] sprites = GetComponentsInChildren<ResourcesImage>();
                foreach (var item in sprites)
                {
                    item.Reload();
                }
                Destroy(this);
                return;
            });
        }
    }

    [RequireComponent(typeof(ResourcesImage))]
    public class ResourceImageRebindOnInitialize : MonoBehaviour
    {
        void Start()
        {
            ResourcesImage image = GetComponent<ResourcesImage>();
            if (image.sprite == null)
            {
                InstanceBase<ResourcesSystem>.Execute(() =>
                {
                    Reload(image);
                    return;
                });
            }
            Destroy(this);
        }

        void Reload(ResourcesImage image)
        {
            // Unity's overloaded null check skips an image that has been destroyed.
            if (image != null)
            {
                image.Reload();
            }
        }
    }
}
