/*
 * Watches the authorization flag every frame and, when it turns from false to true, restores the
 * session. It resumes a stored continue-game id, re-requests the last room while the room is
 * filling, or otherwise leaves for the lobby. A TableCallbacksInitializer made in Awake is checked
 * each Update to manage the AuthError handler on the game model, and OnDestroy removes that
 * handler. An already-authorized error shows a warning dialog that returns to the lobby when
 * closed. Two static fields record the pending resume and when it began, and GetDataInfo returns
 * them as JSON.
 */
using GameTableCore.Systems;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using System;
using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using gameLogic;
using model;
using GameTableUI.Systems;

namespace Assets.Scripts.GameTableUI.Systems
{
    /// <summary>
    /// System checking authorization status and reconnecting users when it is necessary.
    /// </summary>
    class AuthCheckSystem : MonoBehaviour
    {
        /// <summary>
        /// Within this class it is only set to true, right after the ContinueGame request is sent.
        /// </summary>
        public static bool IsWaitingForContinueGameData { get; set; }
        /// <summary>
        /// Local time of that request as HH:mm:ss.fff, for example 14:05:09.123; null until a
        /// resume happens.
        /// </summary>
        private static string _continueGameDataWaitingBegin;
        public static JObject GetDataInfo()
        {
            return new JObject()
            {
                { "isWaitingForContinueGameData" , IsWaitingForContinueGameData },
                { "continueGameDataWaitingBegin" , _continueGameDataWaitingBegin },
            };
        }

        TableCallbacksInitializer _callbacksInitializer;

        void Awake()
        {
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);
        }

        void OnDestroy()
        {
            RemoveCallbacks();
        }

        /// <summary>
        /// Starts true, so an account already authorized at start causes no restore; only a
        /// false-to-true change reaches the restore branch.
        /// </summary>
        private bool _isAuthorized = true;

        void Update()
        {
            _callbacksInitializer.Check();

            // A true-to-false change only updates _isAuthorized below.
            if (AuthManager.IsInitialized && (AuthManager.Instance.IsAuthorized != _isAuthorized))
            {
                if (AuthManager.Instance.IsAuthorized)
                {
                    // A stored continue-game id takes priority over the filling-room case, which
                    // takes priority over leaving.
                    if (!string.IsNullOrEmpty(PlayerDataStorage.ContinueGameId))
                    {
                        _continueGameDataWaitingBegin = DateTime.Now.ToString("HH:mm:ss.fff");

                        GameTableSystem.Instance.ResetData();
                        MultiplayerController.Instance.ContinueGame(PlayerDataStorage.ContinueGameId);
                        IsWaitingForContinueGameData = true;

                        // Clearing the id makes a later re-authorization fall through to the room
                        // or lobby branches instead of resuming again.
                        PlayerDataStorage.ContinueGameId = null;
                    }
                    else if (MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.FillingRoom && !string.IsNullOrEmpty(PlayerDataStorage.LastRoomId))
                    {
                        SyrinoLogger.Log("WaitForAuthorization filling room");
                        MultiplayerController.Instance.GetRoomInfo(PlayerDataStorage.LastRoomId);
                    }
                    else if (GameLogicSelector.GameMode != GameModeType.SingleplayerReview)
                    {
                        SyrinoLogger.Log("Exit because user don't have ContinueGameId and LastRoomId");
                        // Review mode is excluded, so a review session stays on the table.
                        TableUISystem.Instance.GoToLobby();
                    }
                }

                _isAuthorized = AuthManager.Instance.IsAuthorized;
            }
        }

        void AddCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
                GameLogicSelector.Model.AddCallback("AuthError", OnAuthErrorReceived, false);
        }

        void RemoveCallbacks()
        {
            if (GameLogicSelector.IsModelInitialized)
                GameLogicSelector.Model.RemoveCallback("AuthError", OnAuthErrorReceived);
        }

        void OnAuthErrorReceived(EventArgs obj)
        {
            AuthErrorEventArgs args = (AuthErrorEventArgs)obj;

            Debug.Log("AuthCheckSystem::OnAuthErrorReceived: " + args.Error);
            switch (args.Error)
            {
                case AuthError.AlreadyAuthorized:
                    // The flag is set in shared scene data before the dialog opens, and the
                    // dialog's close action sends the player to the lobby.
                    ScenesSharedData.IsAlreadyAuthorized = true;
                    ShowViewHandler.ShowContentDialog<CommonMessageView>("AnotherActiveAccountDialog", "MESSAGE_WARNING_HEADER",
                        (contentDialog, go) =>
                        {
                            go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
                            {
                                {"Text", ResourcesService.Translate("ACCOUNT_CANNOT_LOGIN_NOW") },
                                {"ShowSpinner", false }
                            });
                            contentDialog.SetClosedAction((view) =>
                            {
                                TableUISystem.Instance.GoToLobby();
                            });
                        });
                    break;

                // there are errors which we can skip
                case AuthError.InvalidAuthData:
                case AuthError.NotFound:
                case AuthError.ProviderError:
                case AuthError.UnknownProvider:
                    break;

                default:
                    // Any other AuthError value is logged as an error and otherwise ignored.
                    FullLogs.LogError("AuthErrorReceived_error", "Unknown auth error type");
                    break;
            }
        }
    }
}
