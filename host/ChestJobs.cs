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
            if (name == "collections")
            {
                CollectionsJobs.Select(options);
                return true;
            }
            if (name != "chest" && name != "hat")
                return false;
            options.ServerState = NextCollection(options.ServerState);
            int frames = 0;
            var step = Chest(options.ServerState, options.Report, name == "hat");
            options.AfterLobby = result => step(frames++);
            return true;
        }

        /// <summary>The server's state with a second collection (spring, one hat) after winter, the one the player's chests fill.</summary>
        internal static StandIns.GameServerState NextCollection(StandIns.GameServerState state)
        {
            state = state ?? new StandIns.GameServerState();
            state.Collections.Add(new StandIns.ServerCollection("spring", new StandIns.ServerCollectionItem("hat_spring", "hat", 0)));
            return state;
        }

        /// <summary>The client's collections (PlayerDataStorage.Collection) as "name[ (complete)]: complete/all items complete, pieces".</summary>
        public static string Collections()
        {
            var mine = (Assets.Scripts.Collections.ProfileCollections)EconomyJobs.Stored("Collection");
            return string.Join(", ", global::Collections.ItemsCollectionsManager.Instance.CollectionsInfo.Values.Where(c => c.Key != "baseCollection").Select(c =>
            {
                var items = mine.GetCollection(c.Key)?.Items.Values.Where(i => c.Items.ContainsKey(i.Id)).ToArray() ?? new Assets.Scripts.UI.Views.Chests.ProfileCollectionItem[0];
                return Collection(c.Key, mine.GetCollection(c.Key)?.IsComplete == true, items.Count(i => i.IsComplete), c.Items.Count, items.Sum(i => i.OpenedPieces.Length));
            }));
        }

        /// <summary>The server's collections as the player's pieces make them, in the client's form (<see cref="Collections"/>).</summary>
        internal static string ServerCollections(StandIns.GameServerState state, StandIns.ServerAccount account)
        {
            return string.Join(", ", state.Collections.Select(c =>
            {
                var pieces = c.Items.Select(i => account.ItemParts.TryGetValue(i.Id, out var owned) ? owned.Count : 0).ToArray();
                int complete = c.Items.Where((i, n) => pieces[n] >= state.ItemLevels[i.Level].Parts).Count();
                return Collection(c.Name, complete == c.Items.Count, complete, c.Items.Count, pieces.Sum());
            }));
        }

        private static string Collection(string name, bool complete, int itemsComplete, int items, int pieces)
        {
            return $"{name}{(complete ? " (complete)" : string.Empty)}: {itemsComplete}/{items} items complete, {pieces} pieces";
        }

        private const string CompletedDialog = "Assets.Scripts.UI.Dialogs.CollectionCompletedDialog", NextDialog = "Assets.Scripts.UI.Dialogs.NextCollectionDialog";

        /// <summary>
        /// First a chest the player does not hold (one opened already) is asked for: the server refuses it, nothing is
        /// given and no chest shows. Then the server gives a wooden chest (GameServer.AddChest, as a won game does); the
        /// lobby shows the chest opening, which asks the server to open it; the player taps the chest for each part it
        /// holds, which enters his collections, and once more to close it; the collections it then asks the server for hold
        /// them too. Then a golden chest gives the collection's last pieces: the collection completed shows its dialog,
        /// whose button shows the next collection's dialog, whose button lets the chest's other parts play. For the hat job,
        /// the player then picks the completed hat among his profile's items (ProfileItem), which puts it on (ChangeHat).
        /// </summary>
        private static Func<int, bool> Chest(StandIns.GameServerState state, Action<string> report, bool hat)
        {
            int step = 0, at = 0, taps = 0, after = -1;
            GameObject chestButton = null;
            long chips = 0;
            string refused = null, received = null, opened = null, pieces = null, first = null, dialogs = null;
            UI.Views.Lobby.Profile.ProfileItem cell = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var view = Hands.Find(ChestView) as UIView;
                bool shown = view != null && view.ViewState == UIView.State.Shown;
                var items = view == null ? null : (IList<Assets.Scripts.UI.Views.Chests.OpenedChestModel>)view.GetType().GetField("_items", Members).GetValue(view);
                if (step == 0 && frame > 30)
                {
                    chips = account.Chips;
                    report("user: asks to open chest0, which he does not hold");
                    Assets.Multiplayer.MultiplayerController.Instance.OpenChest("chest0");
                    at = frame; step = 1;
                }
                else if (step == 1 && frame - at > 60)
                {
                    refused = $"chest0 not held: server chests {account.Chests.Count}, chips {chips} -> {account.Chips}, chest view {(shown ? "shown" : "not shown")}, client collections {Collections()}";
                    var chest = StandIns.GameServer.AddChest(account, "wooden");
                    report($"server: gives chest {chest.Id} ({chest.Alias})");
                    step = 2;
                }
                else if (step == 2 && shown && items.Count > 0)
                {
                    received = $"{items[0].ChestAlias} chest opened, {items[0].Items.Length} parts: " +
                               string.Join(" ", items[0].Items.Select(p => p.ItemId + "#" + p.Index + (p.IsDublicated ? "(duplicate)" : string.Empty)));
                    opened = $"server chests opened {account.Chests.Count(c => c.IsOpened)} of {account.Chests.Count}";
                    chestButton = ChestButton(view);
                    taps = 0; step = 3;
                }
                else if (step == 3)
                {
                    // The completed collection's dialog, then the next collection's: each closed by its button (its prefab's call).
                    bool completed = after < 0;
                    var (type, button) = completed ? (CompletedDialog, "CollectButton") : (NextDialog, "ContinueButton");
                    var dialog = Hands.Find(type) as UIView;
                    if (dialog != null && dialog.ViewState == UIView.State.Shown && frame - at > 30)
                    {
                        dialogs = completed
                            ? $"CollectionCompletedDialog after {taps} taps ({ProfileJobs.Text(dialog, "_title")}; server collections {ServerCollections(state, account)}; client collections {Collections()})"
                            : $"{dialogs}, then NextCollectionDialog ({ProfileJobs.Text(dialog, "_title")}, {dialog.GetComponentsInChildren<UI.Views.Lobby.Collections.Holders.CollectionRowHolder>().Length} item row)";
                        Hands.WireChild(type, button, d => completed ? ((Assets.Scripts.UI.Dialogs.CollectionCompletedDialog)d).OnCollectButtonClicked : ((Assets.Scripts.UI.Dialogs.NextCollectionDialog)d).OnContinueButtonClicked);
                        Hands.TapChild(type, button);
                        report($"user: presses the {button} of {dialog.MapName}");
                        after = completed ? 0 : taps;
                        at = frame;
                    }
                    else if (TapChest(view, chestButton))
                    {
                        taps++;
                        pieces = Collections();
                    }
                    else if (Screens.Current()?.Contains("ChestOpenActivity") != true)
                    {
                        report($"user: tapped the chest {taps} times, it closed");
                        opened = $"{opened}; client collections as it closed {pieces}";
                        at = frame; step = 4;
                    }
                }
                else if (step == 4 && !shown && frame - at > 60 && Collections() == ServerCollections(state, account))
                {
                    var line = $"{received}; {opened}; client collections {Collections()}";
                    if (first == null)
                    {
                        first = line;
                        var chest = StandIns.GameServer.AddChest(account, "golden");
                        report($"server: gives chest {chest.Id} ({chest.Alias})");
                        chips = account.Chips;
                        step = 2;
                        return true;
                    }
                    report($"job chest done: {refused}; {first}; {line}; {dialogs}, then {taps - after - 1} more parts played; " +
                           $"server chips {chips} -> {account.Chips}, client chips {EconomyJobs.Stored("Chips")}; server collections {ServerCollections(state, account)}");
                    if (!hat) return false;
                    cell = ProfileCell();
                    step = 5;
                }
                else if (step == 5)
                {
                    // The profile's collection row fills its cells with the player's items (ProfileActivity: Collection.GetAllItems).
                    var mine = ((Assets.Scripts.Collections.ProfileCollections)EconomyJobs.Stored("Collection")).GetAllItems().First(i => i.Type == "hat");
                    cell.SetValue(true, mine, null);
                    report($"user: picks {mine.Key} among his profile's items");
                    User.Tap(cell.gameObject);
                    step = 6;
                }
                else if (step == 6 && account.Hat != null)
                {
                    report($"job hat done: server hat {account.Hat}; client hat {EconomyJobs.Stored("SelectedHatId")}, hats available {AvailableHats()}");
                    return false;
                }
                if (frame < 2600)
                    return true;
                report($"job {(hat ? "hat" : "chest")} failed at step {step}: chests {account.Chests.Count}, chest view {view?.ViewState}, client collections {Collections()}, server hat {account.Hat}");
                return false;
            };
        }

        /// <summary>
        /// Plays the chest's animations and taps the chest when it waits for the player (each tap brings the next piece, the
        /// last one closes it); true when it tapped.
        /// </summary>
        internal static bool TapChest(UIView view, GameObject chestButton)
        {
            PlayChestAnimations(view);
            if (view.ViewState != UIView.State.Shown || !(bool)view.GetType().GetField("_canClick", Members).GetValue(view) || (bool)view.GetType().GetField("_isAnimate", Members).GetValue(view))
                return false;
            User.Tap(chestButton);
            return true;
        }

        private static readonly int OpenIdle = Animator.StringToHash("base.open_idle"), OpenFragment = Animator.StringToHash("base.open_fragment");

        /// <summary>
        /// The chest's and the item's animator controllers are art this repo lacks: the host plays them as they run. The
        /// chest appears ("show"; its clip's end calls OnSpawnComplete), opens ("open"; then it rests in open_idle and the
        /// clip's end calls OnOpenComplete) and opens again for each further piece (open_fragment, back to open_idle, the
        /// same call); the item animator rests in WaitNextCommand between pieces.
        /// </summary>
        private static void PlayChestAnimations(UIView view)
        {
            var chest = UI.ChestController.Instance;
            var animator = (Animator)chest.GetType().GetField("_animator", Members).GetValue(chest);
            int state = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            if (animator.enabled && animator.GetBool("show"))
            {
                animator.ResetTrigger("show");
                chest.SendMessage("OnSpawnComplete");
            }
            else if (animator.enabled && (animator.GetBool("open") && state != OpenIdle || state == OpenFragment))
            {
                animator.Play(OpenIdle);
                chest.SendMessage("OnOpenComplete");
            }
            var item = (Animator)view.GetType().GetField("_itemAnimator", Members).GetValue(view);
            if (item.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("WaitNextCommand"))
                item.Play("WaitNextCommand");
        }

        /// <summary>The chest the opening shows is a button whose click (set in the view's prefab) calls ChestClicked: the host adds that call to the shown view.</summary>
        internal static GameObject ChestButton(UIView view)
        {
            var go = new GameObject("Chest", typeof(RectTransform), typeof(UnityEngine.UI.Image));
            go.transform.SetParent(view.transform, false);
            go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(((Assets.Scripts.UI.Views.Table.Chest.ChestOpenActivity)view).ChestClicked);
            return go;
        }

        /// <summary>The hats the collections make available (CollectionsFacade.GetAvailableItems of HatModel).</summary>
        private static string AvailableHats()
        {
            var game = typeof(UnityEngine.Object).Assembly;
            var hats = (Array)game.GetType("Assets.Scripts.UI.Views.Lobby.Collections.CollectionsFacade").GetMethod("GetAvailableItems")
                .MakeGenericMethod(game.GetType("Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats.HatModel")).Invoke(null, null);
            return string.Join(" ", hats.Cast<object>().Select(h => h.GetType().GetProperty("CollectionItemId").GetValue(h)));
        }

        /// <summary>
        /// One cell of the profile's collection rows (ProfileItem under ProfileCollectionItemsRowHolder), whose prefab is
        /// not here: its references are blank and its button calls OnSelect, as the prefab wires it.
        /// </summary>
        private static UI.Views.Lobby.Profile.ProfileItem ProfileCell()
        {
            var go = new GameObject("ProfileItem", typeof(RectTransform));
            go.SetActive(false);
            var cell = go.AddComponent<UI.Views.Lobby.Profile.ProfileItem>();
            Placeholders.Fill(cell, "_nameLabel", "_starRectTransform", "_selectImage", "_canvasGroup", "_iconContent", "_border", "_putOffText");
            go.AddComponent<UnityEngine.UI.Image>();
            go.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(cell.OnSelect);
            go.SetActive(true);
            return cell;
        }
    }
}
