/*
 * Shows a league icon. When the draw data is true, the icon is for the league _offset steps from
 * the player's current league. Otherwise it is for the current league. If the shifted index has no
 * league, the current league is used, and an error is logged only when that lookup fails too.
 */
using Assets.Scripts.PlayerData;
using Zentenex.Architecture.BaseClasses;
using Services.Ladder;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Services.Rewards.DrawElementsLogic;

namespace Services.Rewards.DrawElementsLogic
{
    public class MoveLeagueElement : MonoBehaviour, IDrawLogic
    {
        [SerializeField] private Image _icon;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private LayoutElement _layoutElement;

        [SerializeField] private string _type;
        /// <summary>
        /// The number of league indexes to move when the data is true. A negative value points to a
        /// lower index.
        /// </summary>
        [SerializeField] private int _offset = 1;
                
        public string Type => _type;
        public CanvasGroup CanvasGroup => _canvasGroup;
        public LayoutElement LayoutElement => _layoutElement;

        public void Draw(JToken data)
        {
            int currentLeagueIndex = PlayerDataStorage.CurrentLeagueIndex;
            // The data is cast to bool, so it must be a boolean token. With current index 2,
            // offset 1 and true, index 3 is looked up.
            if ((bool)data)
            {
                currentLeagueIndex += _offset;
            }


            var ladderManager = InstanceBase<LadderManager>.Instance;
            // If index 3 has no league, for example at the end of the ladder, the icon for index 2
            // is shown instead.
            string leagueName = ladderManager.GetLeagueByIndex(currentLeagueIndex) ??
                ladderManager.GetLeagueByIndex(PlayerDataStorage.CurrentLeagueIndex);
            
            if (leagueName != null)
            {
                ladderManager.SetLeagueIcon(leagueName, _icon);                
            }
            else
            {
                Debug.LogError("NextLeagueElement:: Draw error: not found league by index");
            }
        }

        Transform IDrawLogic.transform => transform;
    }
}
