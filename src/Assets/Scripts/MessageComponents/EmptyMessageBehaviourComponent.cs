/*
 * Base for message components that live on a GameObject: Activate records the round and sets
 * IsActive, Hide clears it, and OnEnable resets both, so a re-enabled object starts inactive with
 * round -1. Subclasses call these base methods to keep the flags in step with what they show.
 */
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.MessageComponents
{
    public abstract class EmptyMessageBehaviourComponent : MonoBehaviour, IMessageComponent
    {
        #region IMessageComponent

        public abstract TypeMessage Type { get; }

        #region Native methods

        protected virtual void OnEnable()
        {
            IsActive = false;
            LastRoundActivate = -1;
        }
        #endregion
        #endregion
        #region IMessageComponent

        public bool IsOverride{ get { return true; } }

        public bool IsActive { get; private set; }
        public int LastRoundActivate { get; private set; }
        public string Owner { get; set; }

        public virtual void Activate(IInternalMessageSystem messageSystem, JToken message, int round)
        {
            LastRoundActivate = round;
            IsActive = true;
        }

        public virtual void Hide(IInternalMessageSystem messageSystem)
        {
            IsActive = false;
        }
        #endregion
    }
}
