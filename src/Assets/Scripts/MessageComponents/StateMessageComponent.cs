/*
 * Shows an action-state banner: Activate resolves a TextMessageModel from the message's string
 * value, applies its color to the background and its message to the text, then plays the DOTween
 * forward; Hide plays it backwards. IsActive guards both, so repeated calls in either direction do
 * nothing. Its type, Action, is the one HideStateMessageComponent passes to HideComponentsByType.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using TMPro;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using UnityEngine.UI;
using Assets.Multiplayer.Service;
using Assets.Scripts.GameTableCore.Systems;

namespace Assets.Scripts.MessageComponents
{
    public class StateMessageComponent : EmptyMessageBehaviourComponent
    {
        #region MonoBehaviour

        [SerializeField] private DOTweenAnimation _animation;
        [SerializeField] private Image _background;
        [SerializeField] private TextMeshProUGUI _text;

        #endregion
        #region EmptyMessageBehaviourComponent

        public override TypeMessage Type { get { return TypeMessage.Action; } }

        #endregion

        #region public methods

        public override void Activate(IInternalMessageSystem messageSystem, JToken message, int round)
        {
            if (IsActive)
            {
                return;
            }

            base.Activate(messageSystem, message, round);
            
            var data = message.ToFastString();
            
            var model = CollectionsFacade.GetItemByName<TextMessageModel>(data);
            _background.color = model.Color;
            _text.text = model.Message;
            _animation.DOPlayForward();        
        }

        public override void Hide(IInternalMessageSystem messageSystem)
        {
            // Skips a component never shown or already hidden, so the tween is not played
            // backwards twice.
            if (!IsActive)
            {
                return;
            }
            base.Hide(messageSystem);
            _animation.DOPlayBackwards(); 
        }

        #endregion
    }
}
