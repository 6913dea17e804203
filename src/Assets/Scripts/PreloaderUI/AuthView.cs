/*
 * Wires three login buttons to AuthManager registration. Each click first checks that AuthManager
 * has finished initializing, then calls RegisterExtended with the matching AuthProvider. Listeners
 * are added in Start and removed in OnDestroy, so the buttons keep no handlers after this
 * component is destroyed. The VK and Google paths also turn on the loading object, while the
 * device path does not; nothing in this class turns it off again.
 */
using Assets.Scripts.UI;
using Assets.VkApiForMobile.Scripts;
using Zentenex.Architecture.BaseClasses;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PreloaderUI
{
    internal class AuthView : MonoBehaviour
    {
        [SerializeField]
        private Button _deviceButton;
        [SerializeField]
        private Button _googlePlayButton;
        [SerializeField]
        private Button _vkButton;
        [SerializeField]
        private GameObject _loadingObj;

        public bool IsVisible
        {
            get;
            private set;
        }

        private void Start()
        {
            SubscribeOnUIEvents();
            // The Google Play button is forced active at startup, whatever its state in the scene.
            _googlePlayButton.gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            UnsubscribeFromUIEvents();
        }

        private void SubscribeOnUIEvents()
        {
            _deviceButton.onClick.AddListener(OnDeviceButtonClick);
            _googlePlayButton.onClick.AddListener(OnGooglePlayButtonClick);
            _vkButton.onClick.AddListener(OnVkButtonClick);
        }

        private void UnsubscribeFromUIEvents()
        {
            _deviceButton.onClick.RemoveListener(OnDeviceButtonClick);
            _googlePlayButton.onClick.RemoveListener(OnGooglePlayButtonClick);
            _vkButton.onClick.RemoveListener(OnVkButtonClick);
        }

        private void OnVkButtonClick()
        {
            if (IsAuthManagerReady())
            {
                // VkToken.Clear runs before RegisterExtended, so any clearing it does happens
                // before the VK registration starts.
                VkToken.Clear();
                AuthManager.Instance.RegisterExtended(AuthProvider.VK);
                _loadingObj.SetActive(true);
            }
        }

        private void OnGooglePlayButtonClick()
        {
            if (IsAuthManagerReady())
            {
                AuthManager.Instance.RegisterExtended(AuthProvider.Google);
                _loadingObj.SetActive(true);
            }
        }

        private void OnDeviceButtonClick()
        {
            if (IsAuthManagerReady())
            {
                // Unlike the other two buttons, the device path leaves the loading object
                // untouched.
                AuthManager.Instance.RegisterExtended(AuthProvider.Local);
            }
        }

        /// <summary>
        /// All three click handlers share this guard. When AuthManager is not ready it logs an
        /// error and returns false, so the click is ignored instead of reaching
        /// AuthManager.Instance.
        /// </summary>
        private bool IsAuthManagerReady()
        {
            if (!AuthManager.IsCompleteItilialize)
            {
                FullLogs.LogError("AuthView_error", "AuthView: Attempt to use not initialized AuthManager.");
                return false;
            }
            return true;
        }
    }
}
