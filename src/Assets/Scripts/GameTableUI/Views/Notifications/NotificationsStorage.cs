/*
 * Holds up to _maxCapacity NotificationData entries in arrival order, dropping the oldest when
 * full, so they can be shown together later and then cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Views.Notifications
{
    internal class NotificationsStorage : MonoBehaviour
    {
        [SerializeField]
        private int _maxCapacity = 3;

        private readonly List<NotificationData> _list = new List<NotificationData>();

        /// <summary>
        /// With capacity 3, adding a fourth item removes the one at index 0, which keeps the three
        /// newest.
        /// </summary>
        public void AddElement(NotificationData notificationData)
        {
            _list.Add(notificationData);

            if (_list.Count > _maxCapacity)
            {
                _list.RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns a copy, so later Clear or AddElement calls do not change a list that a caller
        /// already holds.
        /// </summary>
        public List<NotificationData> GetAll()
        {
            return new List<NotificationData>(_list);
        }

        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Removes only the first entry whose player id and room id both match; entries missing
        /// PlayerInfo or RoomInfo never match.
        /// </summary>
        public void RemoveElement(string playerId, string roomId)
        {
            NotificationData foundItem = null;

            foreach (var element in _list)
            {
                if (element.PlayerInfo != null && element.PlayerInfo.PlayerId == playerId && element.RoomInfo != null && element.RoomInfo.Id == roomId)
                {
                    foundItem = element;
                    break;
                }
            }

            if (foundItem != null)
            {
                _list.Remove(foundItem);
            }
        }
    }
}
