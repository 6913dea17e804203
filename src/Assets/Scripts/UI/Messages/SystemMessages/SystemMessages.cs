/*
 * Shows system messages of three kinds: full-screen global messages, one at a time with later ones
 * queued; pooled per-user action notices on the table; and a short game-record notice. A global
 * message moves through None, Show, Wait and Hide. Each UpdateMessageStateNext call advances one
 * step and re-enables the component, and Update then runs that step's animation once and disables
 * itself. The Wait step starts a timer that calls UpdateMessageStateNext itself, while the other
 * advances come from callers outside this class. After Hide, the next queued message starts at
 * Show; if none is queued, the state returns to None.
 */
using Assets.GameMode;
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using DG.Tweening;
using Extensions.Tasks;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.PoolManger.Containers;
using Zentenex.Modules.ResourcesSystem;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ElementCategory = Zentenex.Modules.ResourcesSystem.ElementCategory;
using ResourcesService = Assets.Scripts.Services.Resources.ResourcesService;

namespace Assets.Scripts.UI.Messages.SystemMessages
{
    /// <summary>
    /// Класс, отвечает за отображение системных оповещений пользователю:
    /// - Глобальные оповещения (оповещения во весь экран)
    /// - Дествия пользователя на столе (анимированные эмоции пользователей)
    /// </summary>
    public class SystemMessages : global::Zentenex.Architecture.MVVM.View<ModelView>
    {
        /// <summary>
        /// Resource category of the prefab that is instantiated when the pool has no free notice.
        /// </summary>
        private static readonly ElementCategory UserActionView = new ElementCategory("system_messages", "UserAction");

        [Header("Global messages")]
        [SerializeField] private TextMeshProUGUI _globalMessage;
        [SerializeField] private DOTweenAnimation _globalMessageAnimation;
        private TimerTask _waitTimerTask;
        private GlobalMessageState _globalMessageState;

        private IPoolContainer<RoomUserPresenceHint> _pool;

        [SerializeField] private DOTweenAnimation _gameRecordMessagesAnimator;
        private TimerTask _waitGameRecordMessagesAnimator;
        
        [SerializeField] private float _waitGlobalMessageTime = 0.5f;
        /// <summary>
        /// Messages that arrive while another is in progress wait here and are dequeued in arrival
        /// order after each Hide.
        /// </summary>
        private readonly Queue<string> _globalMessages = new Queue<string>();

        [BindProperty(typeof(Transform), "UserActions", "transform", "", true)]
        private Transform ContentUserActions
        {
            get => GetPropertyValue(() => ContentUserActions);
        }
        public static SystemMessages Instance { get; private set; }
        /// <summary>
        /// True only when nothing is queued and the state is None.
        /// </summary>
        public bool IsAllGlobalMessagesShowComplite => _globalMessages.Count == 0 && _globalMessageState == GlobalMessageState.None;

        public override void Start()
        {
            _pool = new UnityComponentContainer<RoomUserPresenceHint>();
            Instance = this;
        }

        public void SendGlobalMessage(string message)
        {
            // Example: with nothing in progress, the message goes straight to Show. A second call
            // before the state returns to None is queued.
            if (IsAllGlobalMessagesShowComplite)
            {
                _globalMessageState = GlobalMessageState.Show;
                _globalMessage.text = message;
            }
            else
            {
                _globalMessages.Enqueue(message);
            }
        }

        public void UpdateMessageStateNext()
        {
            if (_globalMessageState == GlobalMessageState.Hide)
            {
                _globalMessageState = GlobalMessageState.None;
                if (_globalMessages.Count > 0)
                {
                    _globalMessageState = GlobalMessageState.Show;
                    _globalMessage.text = _globalMessages.Dequeue();
                }
            }
            else
            {
                // This relies on the declaration order of GlobalMessageState, so Show becomes Wait
                // and Wait becomes Hide.
                _globalMessageState++;
            }

            // Re-enables Update so that the new state's action runs on the next frame.
            enabled = true;
        }

        private enum GlobalMessageState
        {
            None,
            Show,
            Wait,
            Hide,
        }

        public override void Update()
        {
            base.Update();

            // Each state's action runs for one frame only, because the component disables itself
            // after the switch. None returns early and leaves it enabled.
            switch (_globalMessageState)
            {
                case GlobalMessageState.Show:
                    _globalMessageAnimation.DORestartAllById("GlobalMessageShow");
                    break;

                case GlobalMessageState.Wait:
                    if (_waitTimerTask == null)
                    {
                        // The timer is created once and started again for each message. When it
                        // fires, it moves the state from Wait to Hide.
                        _waitTimerTask = new TimerTask(_waitGlobalMessageTime, UpdateMessageStateNext);
                    }

                    _waitTimerTask.Start();
                    break;

                case GlobalMessageState.Hide:
                    _globalMessageAnimation.DORestartAllById("GlobalMessageHide");
                    break;

                default:
                    return;
            }

            enabled = false;
        }

        private RoomUserPresenceHint GetRoomUserPresenceHintComponent()
        {
            // A returned notice is reused when one is free. Otherwise a new one is instantiated
            // under the UserActions container and bound to this owner.
            var item = _pool.Take();
            if (item == null)
            {
                item = Instantiate(ResourcesSystem.GetPrefab(UserActionView), ContentUserActions, false)
                    .GetComponent<RoomUserPresenceHint>();
                item.Init(this);
            }

            // The notice moves to the last sibling position and has its scale reset. It stays
            // inactive until Show.
            item.transform.SetAsLastSibling();
            item.transform.localScale = Vector3.one;
            item.gameObject.SetActive(false);

            return item;
        }

        public void FreeUserActionView(RoomUserPresenceHint roomUserPresence)
        {
            _pool.Put(roomUserPresence);
        }

        public void ShowRoomUserPresenceHint(string playerId, string user, string action)
        {
            var userPersence = GetRoomUserPresenceHintComponent();
            var userName = user;
            // For a known player id, the name goes through AbusedManager when that manager is
            // initialized. Otherwise the raw name is shown.
            if (!string.IsNullOrEmpty(playerId) && InstanceBase<AbusedManager>.IsInitialized)
                userName = InstanceBase<AbusedManager>.Instance.GetAbused(playerId).GetName(user);
            userPersence.SetAction(userName, ResourcesService.Translate(action));
            userPersence.Show();
        }

        public void OnRecordGameSending()
        {
            _gameRecordMessagesAnimator.DOPlayForward();
            if (_waitGameRecordMessagesAnimator == null)
            {
                // The hide timer is created once. The destroy check keeps the callback from
                // touching an animator that has since been destroyed.
                _waitGameRecordMessagesAnimator = new TimerTask(1.5f, () =>
                {
                    if (!_gameRecordMessagesAnimator.IsDestroy())
                    {
                        _gameRecordMessagesAnimator.DOPlayBackwards();
                    }
                });
            }

            _waitGameRecordMessagesAnimator.Start();
        }
    }
}
