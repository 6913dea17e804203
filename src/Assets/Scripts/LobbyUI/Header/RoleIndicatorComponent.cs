/*
 * Drives an animated role badge that is visible only for the Defender, Attacker and ThrowUp roles.
 * UpdateRole recolors the badge images and its rings, then plays a one-shot intro timeline named
 * after the role. Update then watches the director and, once it is paused after that intro,
 * switches to the looping RoleIndicatorIdle timeline. The last applied role is remembered so a
 * repeated role neither recolors nor restarts the animation.
 */
using model;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Header
{
    internal class RoleIndicatorComponent : MonoBehaviour
    {
        [Header("Компоненты роли")]
        [SerializeField] private Image[] _roleIndicatorElements;
        [SerializeField] private RoleRingsComponent _roleIndicatorRings;
        
        [Header("Анимация")]
        [SerializeField] private PlayableDirector _playableDirector;
        [SerializeField] private TimelineAsset[] _timelines;

        /// <summary>
        /// Set to Pending in Awake, which is never an indicator role, so the first Defender,
        /// Attacker or ThrowUp call always applies fully.
        /// </summary>
        private string _lastRole;
        
        private bool _isStartAnimationBeganToPlay;
        
        private void Awake()
        {
            _lastRole = RoleType.Pending;
        }
        
        private void Update()
        {
            if (_isStartAnimationBeganToPlay && _playableDirector.state == PlayState.Paused)
            {
                foreach (var timeline in _timelines)
                {
                    if (timeline.name.Equals("RoleIndicatorIdle"))
                    {
                        _isStartAnimationBeganToPlay = false;
                        _playableDirector.Play(timeline, DirectorWrapMode.Loop);
                    }
                }
            }
        }

        public void UpdateRole(string role)
        {
            var isIndicatorShow = role == RoleType.Defender || role == RoleType.Attacker || role == RoleType.ThrowUp;
            
            gameObject.SetActive(isIndicatorShow);

            // The object is shown or hidden before this check, so hiding still happens for an
            // unchanged role. _lastRole is not updated for hidden roles, so Attacker, then
            // Spectator, then Attacker again skips recoloring and the intro on the second
            // Attacker.
            if (isIndicatorShow == false || _lastRole == role)
                return;

            var roleColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: role));
            
            foreach (var element in _roleIndicatorElements)
            {
                element.color = roleColor;
            }
            
            _roleIndicatorRings.UpdateRole(role);
            
            foreach (var timeline in _timelines)
            { 
                if (timeline.name.Equals($"{role}RoleIndicator")){
                    _playableDirector.Play(timeline, DirectorWrapMode.None);
                    _isStartAnimationBeganToPlay = true;
                }
            }

            _lastRole = role;
        }
    }
}
