/*
 * Serializable holder for the scroll component, viewport and content references. Adapters read the
 * scroll direction, set the viewport on cells and resize and move the content. The fields are
 * exposed in the inspector and can also be set from code through the properties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zentenex.Helper.UI;

namespace Assets.Scripts.UI.ScrollAdapter
{
    [Serializable]
    public class BaseParameters
    {
        [SerializeField]
        private CustomScroll _scroll;

        [SerializeField]
        private RectTransform _viewport;

        [SerializeField]
        private RectTransform _content;

        public CustomScroll Scroll
        {
            get { return _scroll; }
            set { _scroll = value; }
        }

        public RectTransform Viewport
        {
            get { return _viewport; }
            set { _viewport = value; }
        }

        public RectTransform Content
        {
            get { return _content; }
            set { _content = value; }
        }
    }
}
