using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UINavigator.Core.UIViewComponents;

namespace Host
{
    /// <summary>
    /// Jobs 19 and 20 (`--job chest`, `--job hat`): the server stand-in gives the player a chest, the lobby opens it
    /// (ChestOpenActivity), and its item parts enter the player's collections; then a completed hat is put on.
    /// </summary>
    public static class ChestJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string ChestView = "Assets.Scripts.UI.Views.Table.Chest.ChestOpenActivity";

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "chest" && name != "hat")
                return false;
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            int frames = 0;
            var step = Chest(options.ServerState, options.Report, name == "hat");
            options.AfterLobby = result => step(frames++);
            return true;
        }

        /// <summary>The client's collections (PlayerDataStorage.Collection) as "name: complete/all items complete, pieces".</summary>
        public static string Collections()
        {
            var mine = (Assets.Scripts.Collections.ProfileCollections)EconomyJobs.Stored("Collection");
            return string.Join(", ", global::Collections.ItemsCollectionsManager.Instance.CollectionsInfo.Values.Where(c => c.Key != "baseCollection").Select(c =>
            {
                var items = mine.GetCollection(c.Key)?.Items.Values.ToArray() ?? new Assets.Scripts.UI.Views.Chests.ProfileCollectionItem[0];
                return $"{c.Key}: {items.Count(i => i.IsComplete)}/{c.Items.Count} items complete, {items.Sum(i => i.OpenedPieces.Length)} pieces";
            }));
        }

        /// <summary>
        /// The server gives a wooden chest (GameServer.AddChest, as a won game does); the lobby shows the chest opening,
        /// which asks the server to open it and shows the parts it holds; the player leaves it with the back key, and the
        /// collections it refreshes on closing hold the parts. For the hat job, the completed hat is then put on.
        /// </summary>
        private static Func<int, bool> Chest(StandIns.GameServerState state, Action<string> report, bool hat)
        {
            int step = 0, at = 0;
            string received = null, opened = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var view = Hands.Find(ChestView) as UIView;
                var items = view == null ? null : (IList<Assets.Scripts.UI.Views.Chests.OpenedChestModel>)view.GetType().GetField("_items", Members).GetValue(view);
                if (step == 0 && frame > 30)
                {
                    var chest = StandIns.GameServer.AddChest(account, "wooden");
                    report($"server: gives chest {chest.Id} ({chest.Alias})");
                    step = 1;
                }
                else if (step == 1 && view != null && view.ViewState == UIView.State.Shown && items.Count > 0)
                {
                    received = $"{items[0].ChestAlias} chest opened, {items[0].Items.Length} parts: " +
                               string.Join(" ", items[0].Items.Select(p => p.ItemId + "#" + p.Index + (p.IsDublicated ? "(duplicate)" : string.Empty)));
                    opened = $"server chests opened {account.Chests.Count(c => c.IsOpened)} of {account.Chests.Count}";
                    report("user: presses back on the chest opening");
                    Input.SimulateKey(KeyCode.Escape, true);
                    at = frame; step = 2;
                }
                else if (step == 2)
                {
                    Input.SimulateKey(KeyCode.Escape, false);
                    step = 3;
                }
                else if (step == 3 && view.ViewState != UIView.State.Shown && frame - at > 60 && Collections().Contains("4 pieces"))
                {
                    report($"job chest done: {received}; {opened}; client collections {Collections()}");
                    if (!hat) return false;
                    step = 4;
                }
                if (frame < 1200)
                    return true;
                report($"job {(hat ? "hat" : "chest")} failed at step {step}: chests {account.Chests.Count}, shown {view?.ViewState}, client collections {Collections()}");
                return false;
            };
        }
    }
}
