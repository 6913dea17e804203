using System.Collections;
using Assets.VkApiForMobile.Scripts.Requests;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Zentenex.Architecture.BaseClasses
{
    /// <summary>
    /// Scene object that owns the dialogs for errors a user must resolve, such as a VK captcha.
    /// Instance is null while no such object exists.
    /// </summary>
    public class GlobalErrorHandler : MonoBehaviour
    {
        /// <summary>
        /// Asks the user to solve the captcha of a failed VK request and puts the answer into the
        /// request, so that it can be sent again.
        /// </summary>
        public interface ICaptchaDialog
        {
            IEnumerator StartProcessing(VkRequestModel model, JToken errorBody);
        }

        [SerializeField] private MonoBehaviour _captchaDialog;

        public static GlobalErrorHandler Instance { get; private set; }

        /// <summary>
        /// The component given in the inspector, which must implement ICaptchaDialog.
        /// </summary>
        public ICaptchaDialog CaptchaDialog => _captchaDialog as ICaptchaDialog;

        private void Awake()
        {
            if (Instance == null)
                Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
