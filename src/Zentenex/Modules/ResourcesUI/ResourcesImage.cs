/*
 * An Image that loads its sprite from the resources system using a serialized category name and
 * image id. SetValue stores a new lowercased category and id without loading anything; Reload,
 * called from OnEnable, then passes the id to UpdateValue, which fetches the sprite unless that id
 * is already loaded and a sprite is set.
 */
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Zentenex.Modules.ResourcesUI
{
    [AddComponentMenu("UI/ResourcesImage", 12)]
    [ExecuteInEditMode]
    public class ResourcesImage : Image, IResourceSpriteUiContainer
    {
        [SerializeField] private string _categoryResources;

        public string CategoryId
        {
            get { return _categoryResources; }
        }

        [SerializeField] private string _imageId;

        /// <summary>
        /// Id of the sprite last loaded; cleared on a category change so the same id is fetched
        /// again from the new category.
        /// </summary>
        private string _currentImageId;

        public void SetValue(ElementCategory element)
        {
            // The incoming name is lowercased before comparing, so a category differing only in
            // letter case is not treated as a change.
            if (element.Category.ToLower() != _categoryResources)
            {
                _categoryResources = element.Category.ToLower();
                _currentImageId = null;
            }

            _imageId = element.ObjectName;

        }

        public void Reload()
        {
            // Only null fields clear the image; an empty id still goes through UpdateValue to the
            // resources system.
            if (_categoryResources == null || _imageId == null)
            {
                Clear();
                return;
            }

            UpdateValue(_imageId);
        }

        public virtual void UpdateValue(string id)
        {
            // The skip needs both a matching id and a non-null sprite, so after Clear the same id
            // is fetched again.
            if (id == _currentImageId && sprite != null)
            {
                return;
            }

            _currentImageId = _imageId = id;
            SetSprite((Sprite) ResourcesSystem.ResourcesSystem.GetObject(new ElementCategory(_categoryResources, id)));
        }

        private void SetSprite(Sprite spriteRes)
        {
            sprite = spriteRes;
        }

        public void Clear()
        {
            sprite = null;
            overrideSprite = null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // This one reserved id clears the image instead of loading it.
            if (_imageId == "unity_builtin_extra")
            {
                Clear();
                return;
            }
            Reload();
        }

        public string[] GetImageIds()
        {
            return new[] {_imageId};
        }

        public Helper.PrefabsManager.SpriteCategory GetSpriteCategory()
        {
            return null;
        }

        public void SetSpriteCategory(Helper.PrefabsManager.SpriteCategory cat)
        {
        }
    }
}
