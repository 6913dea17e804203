/*
 * Shows a batch of stored notifications at once in a fixed set of Notification slots. One DOTween
 * animation is played forwards to show the group and backwards to hide it. The group counts as
 * shown while any slot is shown, and the controller compares LifetimeEnd with Time.time to decide
 * when to hide it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Notifications;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Views.Notifications
{
    internal class NotificationsGroup : MonoBehaviour
    {
        [SerializeField]
        private List<Notification> _notifications;

        [SerializeField]
        private DOTweenAnimation _DOTween;

        public float LifetimeEnd { get; private set; }

        public bool IsShown()
        {
            foreach (var notification in _notifications)
            {
                if (notification.IsShown)
                {
                    return true;
                }
            }

            return false;
        }

        public void Show()
        {
            _DOTween.DOPlayForwardById("ShowNotificationsGroup");
        }

        public void Hide()
        {
            _DOTween.DOPlayBackwardsById("ShowNotificationsGroup");
        }

        /// <summary>
        /// Fills slots in order and deactivates the rest, then stores the hide time. With 3 slots
        /// and 2 items, slots 0 and 1 get data and slot 2 is hidden. With 5 items, only the first 3
        /// appear.
        /// </summary>
        public void Repaint(List<NotificationData> data, float lifetimeEnd)
        {
            for (var i = 0; i < Mathf.Min(_notifications.Count, data.Count); i++)
            {
                _notifications[i].gameObject.SetActive(true);
                _notifications[i].SetData(data[i]);
            }

            for (var i = data.Count; i < _notifications.Count; i++)
            {
                _notifications[i].gameObject.SetActive(false);
            }

            LifetimeEnd = lifetimeEnd;
        }

    }
}
