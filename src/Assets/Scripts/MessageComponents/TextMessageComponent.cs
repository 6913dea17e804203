/*
 * Shows a text bubble: Activate resolves a TextMessageModel from the message's string value,
 * writes its text and restarts the tween with id "Show". Hide only clears IsActive through the
 * base class and plays no tween.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using TMPro;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using Assets.Multiplayer.Service;
using Assets.Scripts.GameTableCore.Systems;

namespace Assets.Scripts.MessageComponents
{
    public class TextMessageComponent : EmptyMessageBehaviourComponent
    {
        #region MonoBehaviour

        [SerializeField] private DOTweenAnimation _animation;
        [SerializeField] private TextMeshProUGUI _text;

        #endregion
        #region EmptyMessageBehaviourComponent

        public override TypeMessage Type { get { return TypeMessage.TextSmilie; } }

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
            _text.text = model.Message;
            // Restarts from the beginning, so every new message replays the full Show tween.
            _animation.DORestartById("Show");
        }

        /// <summary>
        /// Overload without arguments; null is passed since the base Hide ignores it.
        /// </summary>
        public void Hide()
        {
            Hide(null);
        }

        #endregion
    }
}
