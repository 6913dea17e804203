/*
 * Each frame passes the multiplayer controller's last ping, pong and response values to the status
 * bar, and also to the detailed connection panel while LunarInit.NeedToShowLastPingInfo is true.
 */
using Assets.Scripts.GameTableUI.Components;
using Assets.Scripts.GameTableUI.Components.Connection;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using Assets.Multiplayer;
using Assets.Scripts.Helpers.LunarDebugHelper;

namespace Assets.Scripts.GameTableUI.Systems
{
    class ConnectionSystem : MonoBehaviour
    {
        #region MonoBehaviours
        [SerializeField] ConnectionComponent _connectionComponent;
        [SerializeField] ConnectionStatusBarComponent _statusBarComponent;
        #endregion MonoBehaviours

        void Update()
        {
            _statusBarComponent.UpdateStatus(
                MultiplayerController.Instance.LastPing,
                MultiplayerController.Instance.LastPong,
                MultiplayerController.Instance.LastResponse);

            // SetActive is called only when the panel's state differs from the flag, and the
            // panel's values are updated only while it is shown.
            if (_connectionComponent.gameObject.activeInHierarchy != LunarInit.NeedToShowLastPingInfo)
                _connectionComponent.gameObject.SetActive(LunarInit.NeedToShowLastPingInfo);

            if (!LunarInit.NeedToShowLastPingInfo)
                return;

            _connectionComponent.UpdateValue(
                MultiplayerController.Instance.LastPing,
                MultiplayerController.Instance.LastPong,
                MultiplayerController.Instance.LastResponse);
        }
    }
}
