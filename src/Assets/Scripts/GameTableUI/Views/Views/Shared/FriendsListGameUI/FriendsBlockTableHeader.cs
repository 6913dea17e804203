/*
 * Header row of a friends block in an infinite scroll list, showing the block name and an optional
 * invite-all button. A click sends invites to everyone through MultiplayerController and disables
 * the button for a cooldown. Update re-enables it once the cooldown has passed. The cooldown is 4
 * seconds unless the server config provides InviteAllCooldown.
 */
using Assets.Multiplayer;
using Assets.Scripts.Config;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI
{       
    internal class FriendsBlockTableHeader : ViewHolder
    {
        private const float DefaultInviteAllCooldown = 4f;
        
        [SerializeField]
        private Text _blockNameLabel;
        [SerializeField]        
        private Button _inviteAllButton;

        /// <summary>
        /// Time.time after which the button becomes clickable again, e.g. a click at 10 s with a 4
        /// s cooldown gives 14.
        /// </summary>
        private float _inviteAllButtonEnableTime;
        private float _inviteAllCooldown = DefaultInviteAllCooldown;
        
        private void Start()
        {
            _inviteAllButton.onClick.AddListener(OnInviteAllButtonClick);
            
            InstanceBase<ConfigManager>.Execute(() => 
            {
                _inviteAllCooldown = GetCooldown();
            });
        }
        
        private void Update()
        {
            // A hidden button is not re-enabled; it becomes clickable again only after it is shown
            // and its time has passed.
            if(!_inviteAllButton.interactable &&
                _inviteAllButton.IsActive() &&
                _inviteAllButtonEnableTime < Time.time)
            {
                _inviteAllButton.interactable = true;
            }
        }

        private void OnDestroy()
        {
            _inviteAllButton.onClick.RemoveListener(OnInviteAllButtonClick);
        }

        public void Repaint(string blockName, bool showInviteAllButton)
        {
            _blockNameLabel.text = blockName;
            
            _inviteAllButton.gameObject.SetActive(showInviteAllButton);
        }
        
        private void OnInviteAllButtonClick()
        {
            // If the controller is not initialized, the click does nothing and no cooldown starts.
            if(InstanceBase<MultiplayerController>.IsInitialized)
            {
                InstanceBase<MultiplayerController>.Instance.SendInviteToRoomForAll();

                _inviteAllButton.interactable = false;
                _inviteAllButtonEnableTime = Time.time + _inviteAllCooldown;
            }
        }
        
        private float GetCooldown()
        {
            if(InstanceBase<ConfigManager>.IsInitialized &&
                InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("InviteAllCooldown"))
            {
                // Uses the first element of the server config entry, cast to float.
                return (float)InstanceBase<ConfigManager>.Instance.ServerConfigs["InviteAllCooldown"][0];
            }
            
            return DefaultInviteAllCooldown;
        }
    }
}
