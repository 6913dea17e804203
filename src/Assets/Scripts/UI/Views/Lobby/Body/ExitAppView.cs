/*
 * Confirmation dialog for leaving the app: exit quits, cancel hides "ExitAppDialog", and Show
 * expands the parent before the base show.
 */
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using System.Collections;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
    class ExitAppView:BaseUIView
    {
        public void OnExitButtonClicked()
        {
            Application.Quit();
        }
        public void OnCancelButtonClicked()
        {
            UINavigator.Core.NavigationController.Instance.Hide("ExitAppDialog",null);
        }
        public override IEnumerator Show()
        {
            this.ExpandParent();
            return base.Show();
        }
        /// <summary>
        /// The empty override replaces the base close behaviour with nothing.
        /// </summary>
        protected override void Close()
        {
        }
    }
}
