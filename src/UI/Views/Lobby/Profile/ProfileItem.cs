/*
 * Shows one collection item in a profile row: its translated name, a star bar width, a
 * type-specific preview and the selected-hat marking. Previews are pooled by item type in a pool
 * shared by every instance. They are taken on SetValue and returned on disable or when the item's
 * type changes. OnSelect toggles the player's hat: it clears other items through the supplied
 * action, stores the new choice, broadcasts OnHatChanged and informs the multiplayer controller.
 */
using System;
using Assets.Multiplayer;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using UI.Views.Lobby.Collections.Holders.Preview;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using PrefabsManager = Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using TMPro;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using global::Collections;

namespace UI.Views.Lobby.Profile
{
    public class ProfileItem : MonoBehaviour
    {
        /// <summary>
        /// Width per star; the star bar width is this times the star count.
        /// </summary>
        private const int OneStarSize = 41;
        
        [SerializeField]
        private TextMeshProUGUI _nameLabel;
        [SerializeField]
        private RectTransform _starRectTransform;
        [SerializeField]
        private Image _selectImage;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private RectTransform _iconContent;
        [SerializeField]
        private Image _border;
        [SerializeField]
        private Color _selectColor;
        [SerializeField]
        private Color _unselectColor;
        [SerializeField]
        private Transform _putOffText;
        private string _itemId;

        private string _itemType;

        private bool _isSelectable;
        private ICollectionItemPreview _preview;
        private Action _unselectAll;
        /// <summary>
        /// Static, so all items share one pool and one prefab category. The pool is fetched again
        /// once it is destroyed, but the category is fetched only while it is still null.
        /// </summary>
        private static PoolZone _previewPool;
        private static PrefabsManager.GameObjectCategory _previewCategory;

        private void OnDisable()
        {
            SendToPool(_itemType);
        }

        /// <summary>
        /// Does nothing when the pool service isn't initialized, the type is empty or no preview is
        /// held. Otherwise it parks the preview under its type key and drops the reference, so the
        /// next SetValue fetches a new one.
        /// </summary>
        private void SendToPool(string type)
        {
            if (!PoolServices.IsInitialized || string.IsNullOrEmpty(type) || _preview == null)
            {
                return;
            }

            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = PoolServices.Instance.GetOrCreateNewPool("CollectionsPreview");
            }

            _previewPool.Add(type, _preview.gameObject);
            _preview = null;
        }
        /// <summary>
        /// Reuses a pooled preview of the same type, reparented under _iconContent without keeping
        /// its world position; otherwise it instantiates the type's prefab there. A type with no
        /// prefab is logged locally and remotely and yields null.
        /// </summary>
        private ICollectionItemPreview GetPreview(string type)
        {
            if (_previewPool == null || _previewPool.IsDestroy)
            {
                _previewPool = PoolServices.Instance.GetOrCreateNewPool("CollectionsPreview");
            }

            if (_previewCategory == null)
            {
                _previewCategory = (PrefabsManager.GameObjectCategory)ResourcesSystem.GetCategory("collections_item_preview");
            }
            
            var pooledGo = _previewPool.Get(type) as GameObject;
            if (pooledGo != null)
            {
                pooledGo.transform.SetParent(_iconContent, false);
                return pooledGo.GetComponent<ICollectionItemPreview>();
            }

            _previewCategory.Dictionary.TryGetValue(type, out GameObject prefab);
            if (prefab != null)
            {
                return Instantiate(prefab, _iconContent, false).GetComponent<ICollectionItemPreview>();
            }
            else
            {
                string msg = $"ProfileItem:: GetPreviewError: not found preview with item type: {type}";
                SyrinoLogger.LogError(msg);
                RemoteLogger.Instance.LogMessage("CollectionsError", msg);
            }

            return null;
        }

        public void SetValue(bool canSelect, CollectionItem collectionItem, Action unselectAll)
        {
            // Makes the item visible and clickable again, undoing Hide.
            _canvasGroup.alpha = 1;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
            _unselectAll = unselectAll;

            // A held preview of the old type can't show the new item, so it goes back to the pool.
            // With the same type, the preview is kept and only its data changes.
            if (collectionItem.Type != _itemType)
            {
                SendToPool(_itemType);
            }

            _itemId = collectionItem.Key;
            _itemType = collectionItem.Type;
            
            _nameLabel.text = ResourcesService.Translate(_itemId);
            // Example: 3 stars give a width of 123, and the current height is kept.
            _starRectTransform.sizeDelta = new Vector2(OneStarSize * collectionItem.Stars, _starRectTransform.sizeDelta.y);
            ChangeSelectableVisualization(canSelect);
            if (_preview == null)
            {
                _preview = GetPreview(_itemType);
            }
            
            // GetPreview returns null for a type with no prefab, so the data call is skipped then.
            if (_preview != null)
            {
                _preview.SetData(_itemId);
            }
        }

        /// <summary>
        /// The item shows as selected when its id equals the stored hat id, whatever its type.
        /// </summary>
        private void ChangeSelectableVisualization(bool isSelectable)
        {
            _isSelectable = isSelectable;

            ChangeItemSelection(_itemId == PlayerDataStorage.SelectedHatId);
        }
        
        public void ChangeItemSelection(bool isSelected)
        {
            _selectImage.enabled = isSelected;
            _border.color = isSelected ? _selectColor : _unselectColor;
            _putOffText.gameObject.SetActive(isSelected);
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }

        public void OnSelect()
        {
            if (!_isSelectable)
            {
                return;
            }
            
            // Other rows are cleared through the supplied action before this item's state changes.
            if (_unselectAll != null)
            {
                _unselectAll.Invoke();
            }
            
            if (_itemType == "hat")
            {
                // Picking a hat other than the current one selects it and sends its collection id
                // and key. Picking the current hat again clears the stored choice and sends empty
                // strings, and this item is not marked again.
                if (_itemId != PlayerDataStorage.SelectedHatId)
                {
                    ChangeItemSelection(true);

                    PlayerDataStorage.SelectedHatId = _itemId;
                    // BroadcastMessage reaches components on the current view and its children;
                    // DontRequireReceiver keeps it silent when nothing handles OnHatChanged.
                    UINavigator.Core.NavigationController.Instance.CurrentView.BroadcastMessage("OnHatChanged", SendMessageOptions.DontRequireReceiver);

                    MultiplayerController.Instance.SelectHat(ItemsCollectionsManager.Instance.GetCollectionId(_itemId), _itemId);
                }
                else
                {
                    PlayerDataStorage.SelectedHatId = string.Empty;
                    UINavigator.Core.NavigationController.Instance.CurrentView.BroadcastMessage("OnHatChanged", SendMessageOptions.DontRequireReceiver);
                    MultiplayerController.Instance.SelectHat(string.Empty, string.Empty);
                }
            }
        }
    }
}
