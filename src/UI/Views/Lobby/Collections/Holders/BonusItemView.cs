/*
 * Shows one reward item as a translated name, a star bar and a type-specific preview. Previews
 * come from one static pool named "CollectionsPreview", keyed by item type. A preview is reused
 * while the type stays the same, returned to the pool when the type changes or the view is
 * disabled, and otherwise taken from the pool or instantiated from the "collections_item_preview"
 * category. After each SetData, every GrayscaleModificator under the preview is disabled.
 */
using System.Collections.Generic;
using Assets.Scripts.Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using TMPro;
using UI.Views.Lobby.Collections.Holders.Preview;
using UnityEngine;
using Zentenex.Helper.PrefabsManager;
using Zentenex.Helper;
using UI.ImageEffects;

namespace UI.Views.Lobby.Collections.Holders
{
    public class BonusItemView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _iconContent;
        [SerializeField]
        private TextMeshProUGUI _itemNameLabel;
        [SerializeField]
        private RectTransform _starBlock;
        [SerializeField]
        private float _oneBlockSize;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        private CollectionItem _itemModel;
        private ICollectionItemPreview _preview;

        /// <summary>
        /// Static, so every BonusItemView shares one pool and one category lookup; the pool is
        /// created again whenever it is missing or destroyed.
        /// </summary>
        private static PoolZone _previewPool;
        private static GameObjectCategory _previewCategory;

        private void SendToPool(string type)
        {
            // Does nothing for an empty type or while the pool service is unavailable. In that
            // case the current preview is kept, not cleared.
            if (string.IsNullOrEmpty(type) || !PoolServices.IsInitialized || PoolServices.Instance.Equals(null))
                return;

            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = PoolServices.Instance.GetOrCreateNewPool("CollectionsPreview", true);
            }
            if(_preview != null)
                _previewPool.Add(type, _preview.gameObject);
            _preview = null;
        }

        private void OnDisable()
        {
            SendToPool(_itemModel.Type);
        }

        private ICollectionItemPreview GetPreview(string type)
        {
            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = PoolServices.Instance.GetOrCreateNewPool("CollectionsPreview", true);
            }

            if(_previewCategory == null)
            {
                _previewCategory = (GameObjectCategory)ResourcesSystem.GetCategory("collections_item_preview");
            }

            GameObject newPreview = _previewPool.Get(type) as GameObject;
            if (newPreview != null)
            {
                newPreview.transform.SetParent(_iconContent, false);
                return newPreview.GetComponent<ICollectionItemPreview>();
            }
            else
            {
                // Falls back to instantiating the category's prefab for this type. A missing
                // prefab is logged locally and remotely, and the view is left without a preview.
                _previewCategory.Dictionary.TryGetValue(type, out newPreview);
                if (newPreview == null)
                {
                    var errorMsg = "CollectionItemView:: GetPreviewError: not found preview with item type: " + type;
                    SyrinoLogger.LogError(errorMsg);
                    RemoteLogger.Instance.LogMessage("CollectionsError", errorMsg);
                    return null;
                }
                return Instantiate(newPreview, _iconContent, false).GetComponent<ICollectionItemPreview>();
            }
        }

        public void SetData(CollectionItem item)
        {
            _canvasGroup.alpha = 1f;

            // Changing the item type sends the old preview back to the pool, so the null check
            // below fetches one of the right type.
            if (_itemModel.Type != item.Type) SendToPool(_itemModel.Type);

            _itemModel = item;

            // The star bar width is stars times one block: 3 stars with a 40-unit block give 120.
            _starBlock.sizeDelta = new Vector2(item.Stars * _oneBlockSize, _starBlock.sizeDelta.y);
            _itemNameLabel.text = ResourcesService.Translate(item.Key);

            if (_preview == null)
            {
                _preview = GetPreview(_itemModel.Type);
            }

            if (_preview != null)
            {
                _preview.SetData(_itemModel.Key);

                UpdateGrayscaleModificatorList();

                // Disabling every grayscale effect shows the reward in full color.
                foreach(var modificator in _grayscaleModificators)
                {
                    modificator.enabled = false;
                }
            }
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0f;
        }

        /// <summary>
        /// A single static scratch list shared by all instances; it is cleared and refilled on
        /// every call.
        /// </summary>
        private static List<GrayscaleModificator> _grayscaleModificators = new List<GrayscaleModificator>();
        private void UpdateGrayscaleModificatorList()
        {
            _grayscaleModificators.Clear();
            if (_preview != null)
                _preview.gameObject.GetComponentsInChildren(_grayscaleModificators);
        }
    }
}
