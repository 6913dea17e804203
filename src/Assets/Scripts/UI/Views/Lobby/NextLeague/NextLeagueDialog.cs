/*
 * Shows the player's ladder score and the bet of the league reached, each formatted by
 * BigNumberToShortString, and then continues with the base data loading.
 */
using System.Collections;
using Assets.Scripts.Leagues;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.NextLeague
{
    public class NextLeagueDialog : BaseUIView
    {
        [SerializeField]
        private TextMeshProUGUI _ratingLabel;

        [SerializeField]
        private TextMeshProUGUI _newBetLabel;

        public NextLeagueDialog() : base()
        {
        }

        protected override IEnumerator LoadData()
        {
            // LastMaxLeague is clamped at 0, so a value of -1 reads the first league model.
            LeagueModel model = InstanceBase<LeaguesManager>.Instance.LeagueModels[
                Mathf.Max(0, InstanceBase<LeaguesManager>.Instance.LastMaxLeague)];
            _ratingLabel.text = BigNumberToShortString.GetCompleteFormattedString(PlayerDataStorage.LadderScore.ToString());
            _newBetLabel.text = BigNumberToShortString.GetCompleteFormattedString(model.Bet.ToString());

            return base.LoadData();
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }
    }
}
