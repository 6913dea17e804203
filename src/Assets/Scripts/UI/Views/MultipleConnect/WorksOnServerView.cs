/*
 * Shows a message while local configs flag server work and lets the user re-check. The check
 * button reloads connection settings for the production server and switches the multiplayer
 * controller to them. When the configs no longer flag server work, it runs the hide action
 * supplied through SetHideMessageAction.
 */
using System;
using System.Collections;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.MultipleConnect
{
    internal class WorksOnServerView : BaseUIView
    {
        private Action _hideMessageAction;
        [SerializeField] private Text _text;
        [SerializeField] private Text _buttonText;

        public void OnCheckButtonButtonClicked()
        {
            StartCoroutine(CheckConfigs());
        }

        private IEnumerator CheckConfigs()
        {
            var serverToConnect = ServerType.Prod;
            // Waits for the settings update to finish so ChangeServer runs against the new
            // settings.
            yield return ConnectSettingsManager.Instance.UpdateSettings(serverToConnect);
            MultiplayerController.Instance.ChangeServer();

            if (!ConfigManager.Instance.LocalConfigs.IsWorkOnServer)
                _hideMessageAction?.Invoke();
        }

        public void Init(string message)
        {
            // A null or empty message keeps the text already on the component.
            if (!string.IsNullOrEmpty(message)) _text.text = message;
            this.ExpandParent();
        }

        public void SetHideMessageAction(Action hideMessageAction)
        {
            _hideMessageAction = hideMessageAction;
        }

        /// <summary>
        /// Empty override, so the base Close logic is not run from this view.
        /// </summary>
        protected override void Close()
        {
        }
    }
}
