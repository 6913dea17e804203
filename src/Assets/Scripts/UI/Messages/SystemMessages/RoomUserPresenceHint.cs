/*
 * One pooled table notice that shows a user name and an action text. Init must run before Show,
 * since it sets the owner and creates the coroutine. Show activates the object and starts Process.
 * Process restarts the tween, waits for it to finish, holds for _cooldownMessage seconds, plays
 * the tween backwards, waits again, disables the animator and hands the notice back to the pool of
 * SystemMessages.
 */
using System;
using System.Collections;
using Assets.Scripts.Helpers;
using DG.Tweening;
using Extensions.Tasks;
using TMPro;
using UnityEngine;


namespace Assets.Scripts.UI.Messages.SystemMessages
{
    public class RoomUserPresenceHint: MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation _animator;
        [SerializeField,BindInInspector("NameUser")] private TextMeshProUGUI _nameUser;
        [SerializeField,BindInInspector("Action")] private TextMeshProUGUI _action;
        [NonSerialized] private SystemMessages _systemMessages;
        [NonSerialized] private TaskCoroutine _showTask;
        [SerializeField] private float _cooldownMessage = 1f;

        public void SetAction(string name, string action)
        {
            _nameUser.text = name;
            _action.text = action;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            _showTask.Start();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal void Init(SystemMessages systemMessages)
        {
            _systemMessages = systemMessages;
            _showTask = new TaskCoroutine(Process);
        }

        private IEnumerator Process()
        {
            // One frame passes after activation before the tween is touched.
            yield return null;

            // A tween left over from an earlier use is killed and rebuilt, so playback starts from
            // the beginning.
            if (_animator.isValid)
            {
                _animator.DOKill();
                _animator.CreateTween();
            }

            _animator.enabled = true;
            _animator.DOPlay();

            // A frame passes so that the tween counts as playing before IsPlaying is polled below.
            yield return null;

            while (_animator.tween.IsPlaying())
                yield return null;

            yield return TaskHelper.WaitTime(_cooldownMessage);

            _animator.DOPlayBackwards();
            yield return null;

            while (_animator.tween.IsPlaying())
                yield return null;

            _animator.enabled = false;

            _systemMessages.FreeUserActionView(this);
        }
    }
}
