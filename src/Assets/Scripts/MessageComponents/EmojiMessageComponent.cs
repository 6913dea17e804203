/*
 * Shows an animated emoji for a chat message and returns its clip to a shared pool afterwards.
 * Activate resolves an AnimateSmileModel from the message's string value, takes a SmileEmoji for
 * it from the static pool or instantiates its prefab, and starts the Appear phase; Hide starts the
 * Disappear phase. Each phase restarts the DOTweenAnimation on this object whose id equals the
 * phase name, or calls FinishAppearanceProcessing at once when Awake found no such tween.
 * Finishing Appear plays the clip, whose completion callback calls Hide; finishing Disappear
 * clears IsActive and pools the clip.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;
using Zentenex.Modules.PoolManger;
using Zentenex.Modules.ResourcesSystem;
using System;
using System.Collections.Generic;
using UI.CustomComponents;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using UnityEngine;
using Assets.Multiplayer.Service;
using Assets.Scripts.GameTableCore.Systems;

namespace Assets.Scripts.MessageComponents
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class EmojiMessageComponent : EmptyMessageBehaviourComponent
    {
        #region EmojiMessageComponent.AppearanceAnimationType
        
        /// <summary>
        /// Names must match DOTweenAnimation ids exactly: ParseAppearanceAnimations compares them
        /// with ToString() and ProcessAppearance restarts tweens by that string.
        /// </summary>
        public enum AppearanceAnimationType { Appear, Disappear }
        
        #endregion

        #region public methods

        /// <summary>
        /// Called by ProcessAppearance when no tween exists for the phase; it takes no arguments
        /// and reads the phase from _currentAnimType.
        /// </summary>
        public void FinishAppearanceProcessing()
        {
            switch (_currentAnimType)
            {
                case  AppearanceAnimationType.Appear: _clip.Play();   break;
                case  AppearanceAnimationType.Disappear:
                {
                    // IsActive is cleared before the clip check, so the component can be activated
                    // again even when no clip is held.
                    base.Hide(_messageSystem);
                    if(_clip == null) 
                        break;
                    if (SmiliesPool != null)
                    {
                        SmiliesPool.Add(GetPoolId(_model), _clip.gameObject);
                    }
                    // The callback calls Hide on this component, so it is cleared before the
                    // shared pool can hand the clip out again.
                    _clip.CompliteEvent = null;
                    _clip = null;
                }
                    break;
                default: SyrinoLogger.LogError("Not implemented animation type passed as DOTweenAnimation id");  break;
            }
        }

        public override void Activate(IInternalMessageSystem messageSystem, JToken message, int round)
        {
            // A message arriving while one is shown or still disappearing is dropped, not queued.
            if (IsActive)
            {
                return;
            }
            // Kept for FinishAppearanceProcessing, which needs it for base.Hide but has no
            // parameter for it.
            _messageSystem = messageSystem;
            
            base.Activate(messageSystem, message, round);
            // A clip left from an unfinished earlier show goes back to the pool before _model is
            // replaced, since its pool key is built from the old model.
            if (_clip != null)
            {
                if (SmiliesPool != null)
                {
                    SmiliesPool.Add(GetPoolId(_model), _clip.gameObject);
                }
                _clip.CompliteEvent = null;
                _clip = null;
            }
            var data = message.ToFastString();
            _model = CollectionsFacade.GetItemByName<AnimateSmileModel>(data);

            // CreateSmile reads _model, so it must run after the lookup above.
            _clip = CreateSmile(transform);
            _clip.CompliteEvent = () =>
            {
                Hide(messageSystem);
            };
            _clip.UpdateSize(transform as RectTransform);
            
            _currentAnimType = AppearanceAnimationType.Appear;
            ProcessAppearance();
        }

        /// <summary>
        /// Does not clear IsActive directly; that happens only when the Disappear phase finishes,
        /// so calling Hide again meanwhile restarts the Disappear tween if there is one.
        /// </summary>
        public override void Hide(IInternalMessageSystem messageSystem)
        {
            _currentAnimType = AppearanceAnimationType.Disappear;
            ProcessAppearance();
        }

        #endregion
        #region private methods

        /// <summary>
        /// Pool key: Emoji A with Skin B gives "A_B"; Get and Add must use the same model for a
        /// clip.
        /// </summary>
        private static string GetPoolId(AnimateSmileModel model)
        {
            return string.Format("{0}_{1}", model.Emoji, model.Skin);
        }

        private void ProcessAppearance()
        {
            if (_appearanceAnimationsByType.ContainsKey(_currentAnimType))
            {
                _appearanceAnimationsByType[_currentAnimType].DORestartById(_currentAnimType.ToString());
                return;
            }

            FinishAppearanceProcessing();
        }

        private SmileEmoji CreateSmile(Transform content)
        {
            // The pool is static and shared by all instances; it is fetched again when missing or
            // destroyed.
            if (SmiliesPool == null || SmiliesPool.IsDestroy)
            {
                SmiliesPool = PoolServices.Instance.GetOrCreateNewPool("SmilesPool", true);
            }
            var obj = SmiliesPool.Get(GetPoolId(_model));
            GameObject go;
            // Equals(null) also catches a destroyed Unity object that is not a null reference.
            if (ReferenceEquals(obj, null) || obj.Equals(null))
            {
                go = Instantiate(ResourcesSystem.GetPrefab(new ElementCategory("smiles", _model.PathInRes)), content, false);
            }
            else
            {
                go = (GameObject)obj;
                go.transform.SetParent(content, false);
            }

            return go.GetComponent<SmileEmoji>();
        }
        
        private void Awake()
        {
            ParseAppearanceAnimations();
        }

        /// <summary>
        /// With two animators of the same id the later one wins; an id matching no phase is logged
        /// and skipped.
        /// </summary>
        private void ParseAppearanceAnimations()
        {
            _appearanceAnimationsByType.Clear();

            var animators = GetComponents<DOTweenAnimation>();
            var animationTypes = Enum.GetValues(typeof(AppearanceAnimationType));
            foreach(var animator in animators)
            {
                bool isAppropriateIdFound = false;
                foreach (AppearanceAnimationType animationType in animationTypes)
                {
                    if (animationType.ToString() == animator.id)
                    {
                        _appearanceAnimationsByType[animationType] = animator;
                        isAppropriateIdFound = true;
                        break;                        
                    }
                }


            if (!isAppropriateIdFound)
                {
                    SyrinoLogger.LogError("EmojiMessageComponent :: DOTweenAnimation id doesn't match any AppearanceAnimationTypes");
                }
            }
        }

        #endregion
        #region private fields

        private readonly Dictionary<AppearanceAnimationType, DOTweenAnimation> _appearanceAnimationsByType 
            = new Dictionary<AppearanceAnimationType, DOTweenAnimation>();

        [NonSerialized]
        private SmileEmoji _clip;
        [NonSerialized]
        private AnimateSmileModel _model;

        private IInternalMessageSystem _messageSystem;

        private static PoolZone SmiliesPool;
        private AppearanceAnimationType _currentAnimType;

        #endregion
        
        public override TypeMessage Type
        {
            get { return TypeMessage.AnimateSmile; }
        }

    }
}
