/*
 * Dialog shown before asking for external storage read access: agreeing requests that permission,
 * and both buttons hide the view registered as MediaAccessRationaleDialog.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Permissions {
    internal class PermissionRationaleView : BaseUIView {
        [SerializeField] 
        private Text _mainText;

        string _textKey;

        public string TextKey {
            get => _textKey;
            set
            {
                _textKey = value;

                // Setting the key retranslates the main text at once, so the label follows the
                // last key assigned.
                _mainText.text = ResourcesService.Translate(_textKey);
            }
        }

        protected override IEnumerator LoadData() {
            this.ExpandParent();
            // LoadData finishes one frame after ExpandParent has run.
            yield return null;
        }

        public void OnAgreeButtonClicked() {
            PermissionHelper.RequestPermission(PermissionHelper.Permission.READ_EXTERNAL_STORAGE);

            NavigationController.Instance.Hide("MediaAccessRationaleDialog");
        }

        public void OnDeclineButtonClicked() {
            NavigationController.Instance.Hide("MediaAccessRationaleDialog");
        }
    }
}
