using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const BindingFlags ResultMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The table's results (GameResultSystem): the end's reason, the prizes and the rank window (PrizeAndRankComponent,
        /// RankPositionWindow), and the results' panel with a row for each seat (GameResultComponent), whose layouts
        /// ("2" to "6" players, their draw and leaver forms) show as many rows as players. Its timelines are blank; the
        /// panel's steps are scheduled as its prefab schedules them, in hundredths of a second.
        /// </summary>
        private static void Results(SceneBuilder s)
        {
            var results = s.Add("Assets.Scripts.GameTableUI.Systems.GameResultSystem")
                .Fill("_gameResultComponent._mainPlayableDirector", "_gameResultComponent._appearingTimeline", "_gameResultComponent._fadeTimeline",
                      "_gameResultComponent._playersComponent._states", "_gameResultComponent._playersComponent._mainPlayableDirector",
                      "_gameResultComponent._playersComponent._appearingTimeline", "_gameResultComponent._playersComponent._fadeTimeline",
                      "_gameResultComponent._winnerTitleComponent._mainPlayableDirector", "_gameResultComponent._winnerTitleComponent._appearingTimeline",
                      "_gameResultComponent._winnerTitleComponent._fadeTimeline",
                      "_prizeAndRankComponent._rankPosition._animator", "_prizeAndRankComponent._rankPosition._rankLabels",
                      "_prizeAndRankComponent._centerContent", "_prizeAndRankComponent._camera2D",
                      "_endGameReasonComponent._appearingTimeline",
                      "_endGameReasonComponent._fadeTimeline", "_endGameReasonComponent._mainText");
            if (results.Component == null)
                return;
            // The reason's banner hides itself for an ordinary end while the results wait on its timeline: the director
            // is beside the banner, not on it.
            var reason = (Component)Value(results.Component, "_endGameReasonComponent");
            var director = new GameObject("EndGameReasonDirector").AddComponent<UnityEngine.Playables.PlayableDirector>();
            director.transform.SetParent(results.GameObject.transform, false);
            reason.GetType().GetField("_mainPlayableDirector", ResultMembers).SetValue(reason, director);
            // The rank window's controls, found by name.
            var rank = (Component)Value(Value(results.Component, "_prizeAndRankComponent"), "_rankPosition");
            Control<Text>(rank.gameObject, "RankText");
            Control<RectTransform>(rank.gameObject, "Prize");

            var panel = (Component)Value(results.Component, "_gameResultComponent");
            var players = (Component)Value(panel, "_playersComponent");
            var states = (TransformStates)Value(players, "_states");
            var rowType = panel.GetType().Assembly.GetType("Assets.Scripts.GameTableUI.Components.EndGame.PlayerResultComponent");
            var rows = Array.CreateInstance(rowType, TableScenes.Slots);
            for (int i = 0; i < rows.Length; i++)
            {
                var row = new GameObject("PlayerResult" + i).AddComponent(rowType);
                row.transform.SetParent(states.transform, false);
                Placeholders.Fill(row, "_avatarImage", "_hatComponent._image", "_leagueIcon", "_positionText", "_prizeText", "_emptyAvatar", "_nicknameText");
                rows.SetValue(row, i);
            }
            players.GetType().GetField("_playerResultComponents", ResultMembers).SetValue(players, rows);
            // The layouts: "default" (every row) and, for n players, n rows shown.
            var names = new[] { "default" }.Concat(Enumerable.Range(2, TableScenes.Slots - 1).SelectMany(n => new[] { "" + n, "deuce" + n, "leaverDeuce" + n })).ToArray();
            states.DeepCount = 1;
            states.UseActiveObjectSetting = true;
            states.Names = names;
            states.StatesDeep = new TransformStateDeep[names.Length];
            states.GameDatas = new GameObjectDataDeep[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                int shown = i == 0 ? rows.Length : int.Parse(new string(names[i].Where(char.IsDigit).ToArray()));
                for (int r = 0; r < rows.Length; r++)
                    ((Component)rows.GetValue(r)).gameObject.SetActive(r < shown);
                states.StatesDeep[i] = new TransformStateDeep(states.transform, states.DeepCount);
                states.GameDatas[i] = new GameObjectDataDeep(states.gameObject, states.DeepCount);
            }
            foreach (Component row in rows)
                row.gameObject.SetActive(true);

            // The panel's schedule: it appears, the title (for a winner) follows, then all fades.
            var offset = panel.GetType().GetNestedType("TimelineOffset", BindingFlags.NonPublic);
            var kind = panel.GetType().GetNestedType("OffsetType", BindingFlags.NonPublic);
            var schedule = new[] { ("BackgroundAppearance", 0f), ("PlayersAppearance", 0f), ("WinnerTitleAppearance", 50f), ("BackgroundFade", 300f),
                                   ("PlayersFade", 300f), ("WinnerTitleFade", 300f), ("Finish", 350f) };
            var offsets = Array.CreateInstance(offset, schedule.Length);
            for (int i = 0; i < schedule.Length; i++)
                offsets.SetValue(Activator.CreateInstance(offset, Enum.Parse(kind, schedule[i].Item1), schedule[i].Item2, false, false), i);
            panel.GetType().GetField("_offsets", ResultMembers).SetValue(panel, offsets);
        }
    }
}
