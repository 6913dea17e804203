using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace Assets.Scripts.UI.Views.Lobby.MinimumVersion
{
    internal class MinimumVersionView : BaseUIView
    {
        [SerializeField]
        private Text _text = null;

        [SerializeField]
        private Text _buttonText = null;
        
        public string LinkAndroid;
        public string LinkIos;

        public MinimumVersionView() : base()
        {
        }

        public void OnToStoreButtonClicked()
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            try {
                Application.OpenURL($"market://details?id={LinkAndroid}");
            }
            catch {
                Application.OpenURL($"https://play.google.com/store/apps/details?id={LinkAndroid}");
            }
#elif UNITY_IOS && !UNITY_EDITOR
            Application.OpenURL($"itms-apps://itunes.apple.com/app/id{LinkIos}");
#endif
        }

        protected override IEnumerator LoadData()
        {
            _text.text = ResourcesService.Translate("MESSAGE_MINIMUM_VERSION_TEXT");
            _buttonText.text = ResourcesService.Translate("MESSAGE_MINIMUM_VERSION_BUTTON_TEXT");
            this.ExpandParent();
            
            yield return null;
        }

        protected override void Close()
        {
        }
    }
}
