/*
 * Shows the friendship icons whose list positions appear in the given index list and hides the
 * rest; a null list hides every icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable Unity.PreferAddressByIdToGraphicsParams
namespace Assets.Scripts.GameTableCore.Components
{
    internal class OpponentViewFriendship : MonoBehaviour
    {
        [SerializeField] private List<Image> _icons;

        public void Repaint(List<int> iconIndecies)
        {
            // Indices beyond the icon list are ignored.
            for (int i = 0; i < _icons.Count; i++)
            {
                var status = false;

                if (iconIndecies != null)
                {
                    status = iconIndecies.Contains(i);
                }

                _icons[i].gameObject.SetActive(status);
            }
        }
    }
}
