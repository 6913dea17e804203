/*
 * Filters server notifications stored under the "Referral" key and routes them into a single
 * referral reward dialog. A notification is accepted only in the lobby scene, only when no game is
 * waiting to be continued, and only when its "info" field is MasterAdded or SlaveAdded. Accepted
 * notifications are queued into the open dialog, or a new dialog is created when none is open or
 * the open one is closing. Creation waits until the tutorial is neither showing nor mid-chain.
 * While it is under way, later notifications are retried by a Task until the building flag clears,
 * so they join the new dialog rather than starting a second one.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Services.ServerNotifications;

namespace Assets.Scripts.UI.Views.Lobby.Referal
{
    [UsedImplicitly]
    public sealed class ReferralNofitications : BaseNotification
    {
        /// <summary>
        /// Key is also the server config key that ReferralRewardView and ReferralView read for
        /// maxRewards and reward amounts.
        /// </summary>
        public const string Key = "Referral";
        public const string MasterAddedKey = "MasterAdded";
        public const string SlaveAddedKey = "SlaveAdded";

        private ReferralRewardView _view = null;
        private bool _isInstantiating = false;

        public override string Id
        {
            get
            {
                return "ReferralNofitications";
            }
        }

        public override void Validate(ServerNotificationsManager service)
        {
            InternalValidate(service, Key);
        }
        
        public override bool OnNotificationRecived(ServerNotification notification)
        {
            global::Zentenex.Helper.SyrinoLogger.LogFormat("ReferralNofitications::OnNotificationRecived; scene is lobby: {0}; notificationType: {1}", 
                SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby), notification.Type ?? "empty");
            
            // Rejects the notification when a game id is stored for continuing, when Type is null
            // or empty, or when the current scene is not the lobby.
            if (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId) || string.IsNullOrEmpty(notification.Type) || !SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Lobby))
            {
                return false;
            }
            
            // The subtype comes from the "info" entry of the data, not from Type, which only has
            // to be non-empty.
            string notifType = notification.Data["info"].ToString();
            switch (notifType)
            {
                case MasterAddedKey:
                    PushNotification(notification);
                    return true;
                case SlaveAddedKey:
                    PushNotification(notification);
                    return true;
                default:
                    return false;
            }
        }

        private void PushNotification(ServerNotification notification)
        {
            // While a dialog is being built, a Task calls PushNotification again once the flag
            // clears, so the notification lands in the newly created view.
            if (_isInstantiating)
            {
                new Task(() =>
                {
                    PushNotification(notification);
                }, 
                () => !_isInstantiating).Start();
                return;
            }
            
            // A view whose last notification was taken is marked closing and is not reused; a
            // fresh dialog is created instead.
            if (_view == null || _view.IsClosing)
            {
                new TaskCoroutine(() => CreateDialog(notification)).Start();
            }
            else
            {
                _view.Push(notification);
            }
        }

        private IEnumerator CreateDialog(ServerNotification notification)
        {
            // The flag is set before the tutorial wait, so notifications that arrive during the
            // wait are deferred too, not only those during instantiation.
            _isInstantiating = true;
            while (TutorialController.IsInitialized && (TutorialController.Instance.IsShowing || !TutorialController.Instance.IsChainFinished))
            {
                yield return null;
            }
            
            ShowViewHandler.ShowContentDialog<ReferralRewardView>("ReferralRewardDialog", "REFERRAL_REWARD_DIALOG_TITLE",
                 (contentDialog, go) => 
                 {
                    // The dialog gets no background sprite, and its mask alpha is 200/255, about
                    // 0.78.
                    contentDialog.BackgroundSprite = null;
                    contentDialog.MaskAlpfa = 200f / 255f;

                    var layoutElement = go.GetComponent<UnityEngine.UI.LayoutElement>();
                    if (layoutElement != null && layoutElement.preferredWidth > 0)
                    {
                        contentDialog.SetWidht(layoutElement.preferredWidth);
                    }
                    var view = go.GetComponent<ReferralRewardView>();
                    // The first notification is queued and drawn at once. _view is stored and the
                    // flag cleared only inside this callback, after the dialog object exists.
                    view.Push(notification);
                    view.Draw();
                    _view = view;
                    _isInstantiating = false;
                });
        }
    }
}
