/*
 * Shows a connection-lost state. On disconnect it plays the tween forward and turns 3D input off;
 * on connect it plays the tween backward and turns input back on. It listens to the static
 * GameRecorder events and, if the MultiplayerController is initialized, to that controller's
 * events. It subscribes on enable and unsubscribes on disable through InstanceBase.Execute.
 */
using System;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.InputSystem3D;
using DG.Tweening;
using Zentenex.Architecture.BaseClasses;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace UI.GameTable {
    public class ConnectionStatusView : MonoBehaviour {
        [SerializeField]
        private DOTweenAnimation _animator;
        [SerializeField]
        private GraphicRaycaster _raycaster;
        
        private void OnEnable() {
            InstanceBase<MultiplayerController>.Execute(AddCallbacks);
        }

        private void OnDisable() {
            InstanceBase<MultiplayerController>.Execute(RemoveCallbacks);    
        }

        /// <summary>
        /// Controller events are hooked only if the controller is initialized at this moment.
        /// RemoveCallbacks mirrors the same check.
        /// </summary>
        private void AddCallbacks() {
            GameRecorder.Disconected += OnDisconnected;
            GameRecorder.Connected += OnConnected;
            
            if (!InstanceBase<MultiplayerController>.IsInitialized) {
                return;
            }

            InstanceBase<MultiplayerController>.Instance.Connected +=  OnConnected;
            InstanceBase<MultiplayerController>.Instance.Disconnected +=  OnDisconnected;
        }

        private void RemoveCallbacks() {
            GameRecorder.Disconected -= OnDisconnected;
            GameRecorder.Connected -= OnConnected;
            
            if (!InstanceBase<MultiplayerController>.IsInitialized) {
                return;
            }

            InstanceBase<MultiplayerController>.Instance.Connected -= OnConnected;
            InstanceBase<MultiplayerController>.Instance.Disconnected -= OnDisconnected;
        }

        private void OnDisconnected(object sender, DisconnectedEventArgs disconnectedEventArgs) {
            SetActive(false);
        }
        
        private void OnConnected(object sender, EventArgs eventArgs) {
            SetActive(true);
        }

        private void SetActive(bool active) {
            // this == null uses Unity's equality, which is true once the component is destroyed,
            // so events arriving after destruction are ignored.
            if (this == null || transform == null || !InstanceBase<MultiplayerController>.IsInitialized) {
                return;
            }
            
            if (active) {
                _animator.DOPlayBackwards();
            }
            else {
                _animator.DOPlayForward();
            }
            
            // Input is blocked while disconnected and restored on reconnect.
            Input3DController.SetActive(active);
        }
    }
}
