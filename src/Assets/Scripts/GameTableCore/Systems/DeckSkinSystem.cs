/*
 * Picks the deck's sprite from the current room's bet each time the object is enabled. Exact bet
 * amounts map to one of three skin keys in _deckSkins. Without a room, a bet of 100 is used.
 */
using Assets.Scripts.PlayerData;
using Zentenex.Helper.PrefabsManager;
using UnityEngine;

namespace Assets.Scripts.GameTableCore.Systems
{
    internal class DeckSkinSystem : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        [SerializeField]
        private SpriteCategory _deckSkins;

        private void OnEnable()
        {
            if (PlayerDataStorage.CurrentRoom == null)
            {
                _spriteRenderer.sprite = _deckSkins.Dictionary[GetBetToSkinAccordance(100)];
            }
            else
            {
                _spriteRenderer.sprite = _deckSkins.Dictionary[GetBetToSkinAccordance(PlayerDataStorage.CurrentRoom.Bet)];
            }
        }

        /// <summary>
        /// Only exact amounts match. A bet between listed values, such as 2000, falls to the
        /// default and gets the same key as the lowest tier.
        /// </summary>
        private string GetBetToSkinAccordance(int bet) 
        {
            switch (bet) 
            {
                case 100:
                case 500:
                case 1000:
                    return "GreenTable";
                case 5000:
                case 10000:
                case 50000:
                    return "RedTable";
                case 100000:
                case 500000:
                case 1000000:
                case 5000000:
                    return "BrownTable";
                default:
                    return "GreenTable";
            }
        }
    }
}
