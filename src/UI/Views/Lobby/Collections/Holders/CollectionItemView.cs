/*
 * Shows one collection item: a type-specific preview, its name and star bar, a part counter or
 * complete mark, and a grid of cells covering the parts the player lacks. SetData reads owned
 * parts from the player data and builds a part matrix. It draws the grid from that matrix, passes
 * the same matrix to the grayscale mask, and turns grayscale off only when every part is owned.
 * Previews are pooled per item type in a static pool shared by all views. A view hands its preview
 * back when its type changes or when it is disabled, while Hide only makes the view invisible.
 */
using System;
using System.Collections.Generic;
using Collections;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using UI.ImageEffects;
using UI.Views.Chests;
using UI.Views.Lobby.Collections.Holders.Preview;
using Assets.Scripts.Collections;
using Assets.Scripts.UI.GrayscaleImageComponents;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.PlayerData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views.Lobby.Collections.Holders
{
    public class CollectionItemView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _iconContent;
        [SerializeField]
        private TextMeshProUGUI _partCountLabel;
        [SerializeField]
        private Image _isComplete;
        [SerializeField]
        private TextMeshProUGUI _itemNameLabel;
        [SerializeField]
        private RectTransform _starBlock;
        [SerializeField]
        private float _oneBlockSize;
        [SerializeField]
        private GrayscaleRect _grayScaleMask;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private RectTransform _gridContent;

        /// <summary>
        /// Grid cells made by GenerateGrid are kept here and reused. The list only grows.
        /// </summary>
        [SerializeField]
        private readonly List<Image> _gridElements = new List<Image>();
        [SerializeField]
        private GridLayoutGroup _gridLayout;

        [HideInInspector]
        [SerializeField]
        private CollectionItem _itemModel;
        /// <summary>
        /// Shared by every view and loaded once by GenerateGrid.
        /// </summary>
        private static Sprite _gridSprite;
        private ICollectionItemPreview _preview;
        /// <summary>
        /// The pool and the prefab category are static and shared by all views. Both are created on
        /// first use, and the pool is recreated when destroyed.
        /// </summary>
        private static PoolZone _previewPool;
        private static Zentenex.Helper.PrefabsManager.GameObjectCategory _previewCategory;
        /// <summary>
        /// Grayscale components under this view. The list is refreshed on each SetData so children
        /// added with a new preview are included.
        /// </summary>
        private List<GrayscaleModificator> _grayscaleModificators = new List<GrayscaleModificator>(4);

        /// <summary>
        /// Returns the current preview to the pool under the given type key and then forgets it, so
        /// the next SetData fetches a new one. An empty type returns early and leaves _preview as
        /// it is.
        /// </summary>
        private void SendToPool(string type)
        {
            if (string.IsNullOrEmpty(type))
                return;

            if (InstanceBase<PoolServices>.IsInitialized)
            {
                if (_previewPool == null || _previewPool.IsDestroy)
                    _previewPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("CollectionsPreview", true);
            }

            if (this._preview != null && !_previewPool.IsDestroy)
                _previewPool.Add(type, _preview.gameObject);

            _preview = null;
        }

        private void OnDisable()
        {
            SendToPool(_itemModel.Type);
        }

        /// <summary>
        /// Takes a pooled preview of this type and moves it under the icon content, or instantiates
        /// the category prefab with that type key. A type with no prefab is logged locally and
        /// remotely and yields null, so SetData then shows no preview.
        /// </summary>
        private ICollectionItemPreview GetPreview(string type)
        {
            if (_previewPool == null || _previewPool.IsDestroy)
                _previewPool = InstanceBase<PoolServices>.Instance.GetOrCreateNewPool("CollectionsPreview", true);

            if (_previewCategory == null)
                _previewCategory = (Zentenex.Helper.PrefabsManager.GameObjectCategory)ResourcesSystem.GetCategory("collections_item_preview");

            var item = _previewPool.Get(type) as GameObject;
            if (item != null)
            {
                item.transform.SetParent(_iconContent, false);
                return item.GetComponent<ICollectionItemPreview>();
            }

            _previewCategory.Dictionary.TryGetValue(type, out GameObject itemPrefab);
            if (itemPrefab == null)
            {
                var msg = $"CollectionItemView:: GetPreviewError: not found preview with item type: {type}";
                SyrinoLogger.LogError(msg);
                InstanceBase<RemoteLogger>.Instance.LogMessage("CollectionsError", msg, null);
                return null;
            }

            return Instantiate(itemPrefab, _iconContent, false).GetComponent<ICollectionItemPreview>();
        }

        public void SetData(string collectionParent, CollectionItem item, bool isReward = false)
        {
            _canvasGroup.alpha = 1;

            // Previews are type-specific, so a type change returns the old preview before _preview
            // is reused below.
            if (_itemModel.Type != item.Type)
                SendToPool(_itemModel.Type);

            _itemModel = item;

            var levelInfo = ItemsCollectionsManager.Instance.GetLevelInfo(item.Rank);
            // A reward item is drawn as a single part. Other items use the part count of their
            // rank's level.
            var gridMatrix = CollectionItemsHelper.GetMatrix(isReward ? 1 : levelInfo.Parts);
            int haveCount;
            // When this returns true, every cell is marked owned and the count equals the part
            // total, so the item counts as complete. Otherwise, only the parts listed in haveParts
            // are marked and counted.
            if (PlayerDataStorage.Collection.GetHaveItemPart(collectionParent, item.Key, out int[] haveParts))
            {
                for (var i = 0; i < gridMatrix.GetLength(0); i++)
                {
                    for (var j = 0; j < gridMatrix.GetLength(1); j++)
                        gridMatrix[i, j] = 1;
                }
                haveCount = levelInfo.Parts;
            }
            else
            {
                CollectionItemsHelper.SetMatrixValues(gridMatrix, haveParts);
                haveCount = haveParts.Length;
            }

            // The star bar width scales with the star count. For example, 3 stars with a
            // _oneBlockSize of 40 make it 120 wide.
            _starBlock.sizeDelta = new Vector2(item.Stars * _oneBlockSize, _starBlock.sizeDelta.y);
            _itemNameLabel.text = ResourcesService.Translate(item.Key);

            var isCompleted = haveCount == levelInfo.Parts;

            _isComplete.enabled = isCompleted && !isReward;
            // Rewards show neither counter nor complete mark. Otherwise exactly one of the two is
            // shown, such as "2/4" while 2 of 4 parts are owned.
            _partCountLabel.enabled = !isCompleted && !isReward;
            if (_partCountLabel.enabled)
                _partCountLabel.text = $"{haveCount}/{levelInfo.Parts}";

            GenerateGrid(gridMatrix);

            _grayScaleMask.SetMask(gridMatrix);

            // An existing preview is kept when the type did not change.
            _preview = _preview ?? GetPreview(_itemModel.Type);

            if (_preview != null)
                _preview.SetData(_itemModel.Key);

            UpdateGrayscaleModificatorList();

            // A complete item is shown in full color. Any missing part keeps the mask and every
            // grayscale component on.
            if (isCompleted)
            {
                _grayScaleMask.enabled = false;
                foreach (var grayscaleModificator in _grayscaleModificators)
                    grayscaleModificator.enabled = false;
            }
            else
            {
                _grayScaleMask.enabled = true;
                foreach (var grayscaleModificator in _grayscaleModificators)
                    grayscaleModificator.enabled = true;
            }
        }

        /// <summary>
        /// Sizes the cells so the grid fills this view's rect with the layout spacing between them.
        /// For example, width 200, two columns and spacing 10 give (200 - 10) / 2 = 95 per cell. A
        /// cell is visible only where the matrix holds 0, a missing part. Extra cells from earlier,
        /// larger grids are disabled, and the layout group runs only when a cell is visible.
        /// </summary>
        private void GenerateGrid(int[,] matrix)
        {
            var count = 0;
            var width = matrix.GetLength(0);
            var height = matrix.GetLength(1);

            var rectTransform = (RectTransform)transform;

            var sizeX = rectTransform.rect.width / width - _gridLayout.spacing.x / width * (width - 1);
            var sizeY = rectTransform.rect.height / height - _gridLayout.spacing.y / height * (height - 1);

            _gridLayout.cellSize = new Vector2(sizeX, sizeY);

            var hasPath = false;
            if (_gridSprite == null) _gridSprite = (Sprite)ResourcesSystem.GetObject(new ElementCategory("prefab_colletion_holders", "up_grayscale"));
            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    Image image;
                    if (count >= _gridElements.Count)
                    {
                        image = new GameObject("cell", typeof(Image)).GetComponent<Image>();
                        // DontSave keeps these runtime cells out of saved scenes. raycastTarget
                        // false lets clicks pass through them.
                        image.gameObject.hideFlags = HideFlags.DontSave;
                        image.transform.SetParent(_gridContent, false);
                        image.sprite = _gridSprite;
                        image.type = Image.Type.Sliced;
                        image.raycastTarget = false;
                        _gridElements.Add(image);
                    }
                    else
                    {
                        image = _gridElements[count];
                        image.enabled = true;
                    }

                    image.enabled = matrix[i, j] == 0;
                    if (image.enabled) hasPath = true;
                    count++;
                }
            }

            for (; count < _gridElements.Count; count++)
                _gridElements[count].enabled = false;

            _gridLayout.enabled = hasPath;
        }

        private void UpdateGrayscaleModificatorList()
        {
            _grayscaleModificators.Clear();
            GetComponentsInChildren(_grayscaleModificators);
        }

        /// <summary>
        /// Makes the view invisible and switches off grayscale, skipping components that are
        /// already destroyed. The preview stays attached.
        /// </summary>
        public void Hide()
        {
            _canvasGroup.alpha = 0;
            _grayScaleMask.enabled = false;
            if (_grayscaleModificators == null || _grayscaleModificators.Count == 0)
                UpdateGrayscaleModificatorList();

            foreach (var grayscaleModificator in _grayscaleModificators)
            {
                if (grayscaleModificator.IsDestroyed())
                    continue;

                grayscaleModificator.enabled = false;
            }
        }
    }
}
