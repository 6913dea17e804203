using System;
using Zentenex.Architecture.MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views
{
    /// <summary>
    /// A panel that lays cards out in a grid and grows to fit them; Resized tells the parent
    /// layout that its height changed.
    /// </summary>
    internal class CardsView : View<ModelView>
    {
        [SerializeField]
        protected GridLayoutGroup _grid = null;

        [SerializeField]
        private LayoutElement _layoutElement = null;

        public CardsView() : base()
        {
        }

        public event EventHandler Resized;

        public int CardsCount
        {
            get { return _grid.transform.childCount; }
        }

        /// <summary>
        /// Moves the card into this panel's grid, after the cards already there.
        /// </summary>
        public virtual void AddNewCard(CardView cardView)
        {
            cardView.transform.SetParent(_grid.transform, false);
            cardView.transform.SetAsLastSibling();
            Resize();
        }

        /// <summary>
        /// Sets the panel height to the rows its cards take: the columns that fit the panel's width,
        /// then one row per that many cards.
        /// </summary>
        public void Resize()
        {
            var gridRect = (RectTransform)_grid.transform;
            Vector2 cellSize = _grid.cellSize;
            Vector2 spacing = _grid.spacing;

            int columns = cellSize.x + spacing.x > 0f
                ? Mathf.Max(1, Mathf.FloorToInt((gridRect.rect.width + spacing.x) / (cellSize.x + spacing.x)))
                : 1;
            int rows = Mathf.CeilToInt(CardsCount / (float)columns);
            float height = rows > 0 ? rows * cellSize.y + (rows - 1) * spacing.y : 0f;

            if (_layoutElement != null)
            {
                _layoutElement.preferredHeight = height;
            }
            else
            {
                gridRect.sizeDelta = new Vector2(gridRect.sizeDelta.x, height);
            }

            Resized?.Invoke(this, EventArgs.Empty);
        }
    }
}
