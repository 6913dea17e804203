using Assets.Scripts.GameTableCore.Systems;
using Newtonsoft.Json.Linq;
using Assets.Multiplayer.Service;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;

namespace Assets.Scripts.MessageComponents
{
    //\нужно для того, чтобы скрой сообщение, если было получено сообщение подтверждающее, что action выбран.
    //чтобы специально не добавлять в конфиг MessageSetup новый компонент, буду привязываться к существующему
    //Скрыть все компоненты с типом Action
    public class HideStateMessageComponent : IMessageComponent
    {
        #region IMessageComponent

        /// <summary>
        /// Reports itself as never active, so it is never counted as a shown message.
        /// </summary>
        public bool IsOverride{ get {return false;} }

        public bool IsActive{ get { return false;} }
        public TypeMessage Type { get { return TypeMessage.SystemMessage; } }
        public int LastRoundActivate { get; private set; }
        public string Owner { get; set; }

        public void Activate(IInternalMessageSystem messageSystem, JToken message, int round)
        {
            // Only a message whose TYPE is "HIDE_MESSAGE_BY_PLAYER" hides that owner's Action
            // messages. Without an Owner, nothing happens.
            if (Owner != null && message["TYPE"] != null && message["TYPE"].ToFastString() == "HIDE_MESSAGE_BY_PLAYER")
            {
                messageSystem.HideComponentsByType(Owner, TypeMessage.Action);
            }
        }

        public void Hide(IInternalMessageSystem messageSystem)
        {

        }

        #endregion
    }
}
