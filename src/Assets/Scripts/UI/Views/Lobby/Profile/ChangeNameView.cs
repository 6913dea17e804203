/*
 * Nickname editing view. On show, it keeps trying to focus the input field every frame until the
 * field is focused or the on-screen keyboard appears. On save, the text is trimmed and checked for
 * a minimum length. A valid name is sent through MultiplayerController.ChangeName, and the
 * "ChangeName" callback then reports success or failure. A success is passed to the close callback
 * as a dictionary under Keys.NewNameKey; a failure or a too-short name opens a message dialog.
 * Each dialog hides the tutorial pages while it is open when a tutorial chain is unfinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Zentenex.Architecture.BaseClasses;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using TMPro;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    class ChangeNameView : BaseUIView
    {
        /// <summary>
        /// The result dictionary passed to the close callback stores the accepted name under
        /// NewNameKey.
        /// </summary>
        public static class Keys
        {
            public const string NewNameKey = "NewName";
        }

        #region Fields

        [SerializeField]
        TMP_InputField _inputField;

        [SerializeField]
        UnityEngine.Events.UnityAction _closeAction;

        Action<Dictionary<string, object>> _closeCallback;

        /// <summary>
        /// The getter reads the input field directly, while the setter silently ignores a missing
        /// field.
        /// </summary>
        private string Name
        {
            get { return _inputField.text; }
            set
            {
                if (_inputField != null)
                    _inputField.text = value;
            }
        }

        TaskCoroutine _waitInput;
        bool _waitCompleteInputFocus;
        #endregion

        #region Public metods
        public void OnSaveButtonClicked()
        {

            // The trimmed text is written back, so the field shows it and only the remaining
            // characters are counted. For example, "  ab " becomes "ab", whose length of 2 is
            // rejected.
            Name = Name.Trim();
            if (Name.Length < 3)
            {
                // While the focus coroutine is still running, a too-short name is ignored without
                // showing any dialog.
                if (_waitCompleteInputFocus)
                    return;

                // Unfinished tutorial pages are hidden while the dialog is open and are re-shown
                // by the dialog's closed action.
                if (InstanceBase<TutorialController>.IsInitialized && !InstanceBase<TutorialController>.Instance.IsChainFinished)
                {
                    InstanceBase<TutorialController>.Instance.PagesTransform.gameObject.SetActive(false);
                }

                ShowViewHandler.ShowContentDialog<CommonMessageView>
                    ("InvalidNicknameDialog", "CHANGE_NICKNAME_SMALL_NICKNAME_TITLE", (ContentDialog contentDialog, GameObject go) => {
                        if (InstanceBase<TutorialController>.IsInitialized && InstanceBase<TutorialController>.Instance.IsShowing)
                        {
                            contentDialog.CanTutorClick(true);
                        }

                        contentDialog.SetClosedAction((view) => {
                            if (InstanceBase<TutorialController>.IsInitialized && !InstanceBase<TutorialController>.Instance.IsChainFinished)
                            {
                                InstanceBase<TutorialController>.Instance.PagesTransform.gameObject.SetActive(true);
                            }
                        });

                        go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>()
                        {
                             { "Text", ResourcesService.Translate("CHANGE_NICKNAME_SMALL_NICKNAME") },
                             { "ShowSpinner", false }
                        });

                    });

                return;
            }

            // The request is sent first, and the handler for its result is registered right after.
            InstanceBase<MultiplayerController>.
                Instance.ChangeName(Name);

            InstanceBase<MultiplayerModel>.
                Instance.AddCallback("ChangeName", OnNameChanged, true);
        }

        private void OnNameChanged(EventArgs obj)
        {
            SuccessEventArgs e = obj as SuccessEventArgs;

            InstanceBase<MultiplayerModel>.
                Instance.RemoveCallback("ChangeName", null);

            // On success the current field text is handed to the close callback, or nothing
            // happens if no close callback was set; on failure the error dialog is shown.
            if (e.IsSuccess)
            {
                if (_closeCallback != null)
                    _closeCallback(new Dictionary<string, object>()
                    {
                        { Keys.NewNameKey, Name }
                    });
            }
            else
                ShowErrorDialog();
        }

        public void SetName(string userName)
        {
            Name = userName;
        }

        /// <summary>
        /// After the base show finishes, the focus flag is set and the deferred focus coroutine
        /// starts. The same TaskCoroutine instance is created once and reused on later shows.
        /// </summary>
        public override IEnumerator Show()
        {
            this.ExpandParent();
            yield return base.Show();
            _waitCompleteInputFocus = true;
            if (_waitInput == null)
            {
                _waitInput = new TaskCoroutine(ActivateInputField);
            }
            _waitInput.StartDeferred();
        }

        /// <summary>
        /// Each pass activates the field while it is neither focused nor showing the keyboard. It
        /// waits for the end of the frame and, if still unfocused, one more frame. Once focus or
        /// the keyboard is detected, it clears the flag that blocks the short-name dialog and
        /// stops.
        /// </summary>
        IEnumerator ActivateInputField()
        {
            WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
            while (true)
            {
                if (!_inputField.isFocused && !UnityEngine.TouchScreenKeyboard.visible)
                {
                    _inputField.ActivateInputField();
                }
                else
                {
                    _waitCompleteInputFocus = false;
                    yield break;
                }

                yield return waitEndFrame;
                if (!_inputField.isFocused && !UnityEngine.TouchScreenKeyboard.visible)
                    yield return null;
            }
        }

        /// <summary>
        /// Stopping the coroutine keeps it from trying to activate the field after the view is
        /// removed.
        /// </summary>
        public override IEnumerator Remove()
        {
            if (_waitInput != null)
                _waitInput.Stop();

            return base.Remove();
        }

        void OnChangeNameTimerElapsed(object sender, ElapsedEventArgs e)
        {
            InstanceBase<MultiplayerModel>.
                Instance.RemoveCallback("ChangeName", null);

            Dispatcher.InvokeAsync(ShowErrorDialog);
        }
        #endregion

        public void SetCloseCallback(Action<Dictionary<string, object>> closeCallback)
        {
            _closeCallback = closeCallback;
        }

        /// <summary>
        /// Unlike the invalid-name dialog, this one always enables tutorial clicks, whether or not
        /// a tutorial is showing.
        /// </summary>
        void ShowErrorDialog()
        {
            if (InstanceBase<TutorialController>.IsInitialized && !InstanceBase<TutorialController>.Instance.IsChainFinished)
            {
                InstanceBase<TutorialController>.Instance.PagesTransform.gameObject.SetActive(false);
            }

            ShowViewHandler.ShowContentDialog<CommonMessageView>
                ("ChangeNameErrorDialog", "MESSAGE_WARNING_HEADER", (ContentDialog contentDialog, GameObject go) =>
                {
                    contentDialog.CanTutorClick(true);

                    contentDialog.SetClosedAction((view) => {
                        if (InstanceBase<TutorialController>.IsInitialized && !InstanceBase<TutorialController>.Instance.IsChainFinished)
                        {
                            InstanceBase<TutorialController>.Instance.PagesTransform.gameObject.SetActive(true);
                        }
                    });

                    go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>()
                  {
                    { "Text", ResourcesService.Translate("MESSAGE_CHANGE_NAME_ERROR") },
                    { "ShowSpinner", false }
                  });
                });
        }

        protected override void Close()
        {
        }
    }
}
