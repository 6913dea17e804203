using Assets.Scripts.Services;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.NotificationRoomInvite
{
    /// <summary>
    /// The table a room invite points to, as shown in the invite notice: bet, deck size, number of
    /// seats and the game kind's icon.
    /// </summary>
    public class NotificationTableInfo : MonoBehaviour
    {
        private const string GameKindSpritesCategory = "game_kind_sprites";

        /// <summary>
        /// Shared by all notices, so each game kind icon is loaded from resources once.
        /// </summary>
        private static readonly Dictionary<string, Sprite> _gameKindSprites = new Dictionary<string, Sprite>();

        [SerializeField] private TextMeshProUGUI _betLabel;
        [SerializeField] private TextMeshProUGUI _cardsCountLabel;
        [SerializeField] private TextMeshProUGUI _playersCountLabel;
        [SerializeField] private Image _gameKindIcon;

        public void Repaint(long bet, int cardsCount, int playersExpected, string gameKind)
        {
            if (_betLabel != null)
                _betLabel.text = BigNumberToShortString.GetCompleteFormattedString(bet.ToString());
            if (_cardsCountLabel != null)
                _cardsCountLabel.text = cardsCount.ToString();
            if (_playersCountLabel != null)
                _playersCountLabel.text = playersExpected.ToString();

            if (_gameKindIcon != null)
            {
                _gameKindIcon.sprite = GetGameKindSprite(gameKind);
                _gameKindIcon.enabled = _gameKindIcon.sprite != null;
            }
        }

        private static Sprite GetGameKindSprite(string gameKind)
        {
            if (string.IsNullOrEmpty(gameKind))
                return null;

            Sprite sprite;
            if (!_gameKindSprites.TryGetValue(gameKind, out sprite))
            {
                sprite = ResourcesSystem.GetObject(new ElementCategory(GameKindSpritesCategory, gameKind)) as Sprite;
                _gameKindSprites[gameKind] = sprite;
            }

            return sprite;
        }
    }
}
