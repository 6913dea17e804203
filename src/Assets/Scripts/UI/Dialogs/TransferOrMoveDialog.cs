/*
 * Shows a two-choice dialog that asks whether to transfer or move and reports the answer once
 * through SelectionResultCallback. LoadData picks the title and button labels from
 * PlayerMoveCardAction and subscribes to the model's action-description update for the local
 * player. Each button handler, and that update, invokes the callback once, clears it and closes
 * the view. After the callback is cleared, every later handler does nothing.
 */
using System;
using System.Collections;
using static Assets.GameMode.GameLogicSelector;
using static Assets.Scripts.GameTableCore.Systems.InputReceiverSystem;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Dialogs
{
    public class TransferOrMoveDialog : BaseUIView
    {
        [SerializeField] private Text _firstOptionButtonText;

        [SerializeField] private Text _secontOptionButtonText;
        [SerializeField] private Text _title;
        public PlayerMoveCardAction PlayerMoveCardAction { get; set; }

        public Action<AskTrumpTransferResult> SelectionResultCallback { get; set; }

        protected override IEnumerator LoadData()
        {
            // Move-mode texts are written first and overwritten below in transfer mode, so BTN2
            // labels the first button here while BTN1 labels it in transfer mode.
            _title.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_MESSAGE_MOVE");
            _firstOptionButtonText.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_BTN2");
            _secontOptionButtonText.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_BTN1");
            if (PlayerMoveCardAction == PlayerMoveCardAction.TrumpTransfer)
            {
                _title.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_MESSAGE_TRANSFER");
                _firstOptionButtonText.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_BTN1");
                _secontOptionButtonText.text = ResourcesService.Translate("TRANSFER_HELP_DIALOG_CANCEL");
            }

            // The key combines the local player id with the model's key, so only that player's
            // action updates close the dialog.
            Model.AddCallback(PlayerDataStorage.PlayerId + Model.ActionDescriptionCallbackKey, OnActionsUpdated, false);
            return base.LoadData();
        }

        /// <summary>
        /// An action update ends the pending choice: the subscription is dropped and the dialog
        /// answers Cancel. If a button already answered, the null callback stops
        /// OnCloseButtonClicked before Close.
        /// </summary>
        private void OnActionsUpdated(EventArgs obj)
        {
            Model.RemoveCallback(PlayerDataStorage.PlayerId + Model.ActionDescriptionCallbackKey, OnActionsUpdated);
            OnCloseButtonClicked();
        }

        public void OnCloseButtonClicked()
        {
            if (SelectionResultCallback == null) return;
            SelectionResultCallback.Invoke(AskTrumpTransferResult.Cancel);
            // Clearing the callback before Close stops a second click or a late action update from
            // reporting a second result.
            SelectionResultCallback = null;
            Close();
        }

        public void OnFirstChoiceButtonClicked()
        {
            if (SelectionResultCallback == null) return;
            // In transfer mode the first button gives Transfer; in any other mode it gives Move.
            SelectionResultCallback.Invoke(PlayerMoveCardAction == PlayerMoveCardAction.TrumpTransfer
                ? AskTrumpTransferResult.Transfer
                : AskTrumpTransferResult.Move);
            SelectionResultCallback = null;
            Close();
        }


        public void OnSecondChoiceButtonClicked()
        {
            if (SelectionResultCallback == null) return;
            // In transfer mode the second button, labelled as cancel, reports Move; in move
            // mode it reports Transfer.
            SelectionResultCallback.Invoke(PlayerMoveCardAction == PlayerMoveCardAction.TrumpTransfer
                ? AskTrumpTransferResult.Move
                : AskTrumpTransferResult.Transfer);
            SelectionResultCallback = null;
            Close();
        }
    }
}
