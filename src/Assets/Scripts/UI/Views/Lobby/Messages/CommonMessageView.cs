/*
 * A message body with a text label and a spinner, shown inside a parent container. Show expands
 * the parent before running the base show. SetData fills the text from a key-value dictionary and
 * can hide the spinner.
 */
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Config;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Assets.Scripts.UI.Views.Shared;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using RectTransform = UnityEngine.RectTransform;
using Assets.Scripts.Leagues;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.Views.Lobby.Messages
{
    internal class CommonMessageView : BaseUIView, IMessageContent
    {
        public const string TextKey = "Text";
        public const string ShowSpinnerKey = "ShowSpinner";

        [SerializeField]
        private Transform _spinner = null;

        [SerializeField]
        private Text _text = null;
        
        public CommonMessageView() : base()
        {
        }


        public override IEnumerator Show()
        {
            this.ExpandParent();

            return base.Show();
        }

        /// <summary>
        /// A missing Text key gives a fixed default text. Only an explicit false under ShowSpinner
        /// hides the spinner, and the value must be a boxed bool or the cast throws. In that case
        /// the text moves to a local y of minus half this view's height, for example -100 for a
        /// height of 200, and its RectTransform is refreshed.
        /// </summary>
        public void SetData(Dictionary<string, object> data)
        {
            _text.text = (data.ContainsKey(TextKey)) ? data[TextKey].ToString() : "Подождите...";
            if (data.ContainsKey(ShowSpinnerKey) && !(bool)data[ShowSpinnerKey]) {
                var parent = (RectTransform)transform;
                var rectTransform = ((RectTransform)_text.transform);
                rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, -parent.sizeDelta.y / 2);
                _spinner.gameObject.SetActive(false);
                rectTransform.ForceUpdateRectTransforms();
            }
        }

        protected override void Close()
        {
        }
    }
}
