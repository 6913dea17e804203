/*
 * A view for one chest reward, filled from a JSON object with optional "alias" and "amount" keys.
 */
using Zentenex.Architecture.MVVM;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Services.Rewards
{
    internal class RewardChest : View<ModelView>
    {
        private bool _isAwaken;
        [SerializeField] private Image _chestImage;
        [SerializeField] private Text _amountText;

        public override void Awake()
        {
            base.Awake();
            _isAwaken = true;
        }

        /// <summary>
        /// A missing key leaves the matching image or text as it was.
        /// </summary>
        public void Init(JToken chestsData)
        {
            if (chestsData["alias"] != null)
            {
                // The alias names the sprite inside the "shop_icons" category of ResourcesSystem.
                _chestImage.sprite = (Sprite)global::Zentenex.Modules.ResourcesSystem.ResourcesSystem.GetObject(
                    new global::Zentenex.Modules.ResourcesSystem.ElementCategory("shop_icons", chestsData["alias"].ToString()));
            }

            if (chestsData["amount"] != null)
            {
                // An amount of 3 is shown as "x3".
                _amountText.text = $"x{chestsData["amount"]}";
            }
        }
    }
}
