using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The root objects of the table's scenes, loaded when a game starts: its shared UI ("GameTableUI"), the table
    /// ("GameTable") and the input scene ("ServerInput"). The table is laid out flat before a camera looking along +z:
    /// the player's hand at the bottom, the table's slots in the middle, the opponents at the top, the deck to the right
    /// and the trash to the left. Cards and drop zones have box colliders on the layers the player's input system casts
    /// its rays against, the table's slots and the table itself named by the zones they stand for.
    /// </summary>
    static class TableScenes
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The table's slots (their names are the model's subzone names).</summary>
        public const int Slots = 6;

        /// <summary>Where a card dropped lands on the table without a slot (an attack); a slot's drop point is its own position.</summary>
        public static readonly Vector3 TableDropPoint = new Vector3(0, 3.5f, 0);

        public static bool Build(string scene, SceneBuilder s)
        {
            switch (scene)
            {
                case "GameTableUI":
                    var ui = s.Add("Assets.Scripts.UI.UIScenes.SharedUIScene").With("GameTableUI.Systems.TableUISystem").Fill("_tutorialTransform");
                    Scenes.Layers(ui);
                    Scenes.TutorialPrefab(ui);
                    SystemMessages(ui);
                    return true;
                case "GameTable":
                    Table(s);
                    return true;
                case "ServerInput":
                    s.Add("GameTableCore.Inputs.ServerTableInput");
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The table's view templates, kept with the boot scene's others (the navigator asks for them by type).</summary>
        public static void Templates(SceneBuilder.Root preloader)
        {
            Resources.AddPlaceholder("PrefabsData/system_messages", UserActionHints());
            var game = preloader.Template("_viewsHolder._views", "GameTableUI.Activities.GameActivity.GameActivity");
            game.GameObject?.AddComponent<RectTransform>();
            game.Fill("_tableHeader._cardsCountLabel", "_tableHeader._throwingGameKindImage", "_tableHeader._transferGameKindImage", "_tableHeader._betTextLabel",
                      "_avatarView._prizeSlot", "_avatarView._statusIconSlot", "_avatarView._hatComponent._image", "_avatarView._roleIndicator",
                      "_avatarView._timer._timeLabel", "_avatarView._timer._timeSlider", "_avatarView._timer._sliderBackImage",
                      "_avatarView._timer._sliderFrontImage", "_avatarView._timer._sliderBorderImage", "_avatarView._profileButton", "_avatarView._leagueIcon",
                      "_actionButton._background", "_actionButton._canvasGroup", "_actionButton._animator", "_actionButton._actionButtonText",
                      "_waitingComponent._readyButton", "_waitingComponent._tipText", "_waitingComponent._header", "_waitingComponent._spinner",
                      "_waitingComponent._normal", "_waitingComponent._moveChipsHandler._betText",
                      "_waitingComponent._moveChipsHandler._bankIcon", "_waitingComponent._moveChipsHandler._moveBetsContent", "_waitingComponent._bankBet", "_waitingComponent._canvasGroup",
                      "_waitingComponent._privateTumbler", "_backButtonStates",
                      "_inviteToTableGameUI._panel", "_inviteToTableGameUI._scroll._content", "_inviteToTableGameUI._emptyObj", "_inviteToTableGameUI._makePublicButton",
                      "_hat._image", "_emojiMessageComponent", "_mainPlayerTextMessageComponent._text", "_mainPlayerTextMessageComponent._animator",
                      "_stateMessageComponent._animation", "_stateMessageComponent._background", "_stateMessageComponent._text");
            var dialog = preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.TransferOrMoveDialog");
            dialog.GameObject?.AddComponent<RectTransform>();
            dialog.Fill("_firstOptionButtonText", "_secontOptionButtonText", "_title");
            if (game.GameObject == null)
                return;
            // The controls the views find by name.
            var header = ((Component)game.Component.GetType().GetField("_tableHeader", Members).GetValue(game.Component)).gameObject;
            header.AddComponent<Animator>();
            Named(header, "CurrentBank").AddComponent<TMPro.TextMeshProUGUI>();
            Named(header, "MoneyText").AddComponent<TMPro.TextMeshProUGUI>();
            // The invite list's layout, on its content.
            var invite = (Component)game.Component.GetType().GetField("_inviteToTableGameUI", Members).GetValue(game.Component);
            var scroll = (Component)invite.GetType().GetField("_scroll", Members).GetValue(invite);
            var content = (Component)scroll.GetType().GetField("_content", Members).GetValue(scroll);
            Set(scroll, "_layoutGroup", content.gameObject.AddComponent<VerticalLayoutGroup>());
            // The ready button calls its panel, as the prefab wires it.
            var waiting = (Component)game.Component.GetType().GetField("_waitingComponent", Members).GetValue(game.Component);
            var ready = (Button)waiting.GetType().GetField("_readyButton", Members).GetValue(waiting);
            // Named as the tutorial's ready page looks it up (ScreenManagerHelper.GetReadyButton).
            ready.name = "ready_button";
            ready.onClick.AddListener(() => waiting.GetType().GetMethod("OnReadyButtonClicked").Invoke(waiting, null));
            // Named as the tutorial's pass page looks it up (ScreenManagerHelper.GetActionButton), its canvas group on it.
            var action = (Component)game.Component.GetType().GetField("_actionButton", Members).GetValue(game.Component);
            action.name = "ActionButton";
            Set(action, "_canvasGroup", action.gameObject.AddComponent<CanvasGroup>());
            var avatar = ((Component)game.Component.GetType().GetField("_avatarView", Members).GetValue(game.Component)).gameObject;
            Named(avatar, "AvatarIcon").AddComponent<Image>();
            Scenes.TableStatus(game);
        }

        /// <summary>
        /// The local resources the table's views read that no asset here holds: the roles' colours (a blank, white one
        /// for each role and its back).
        /// </summary>
        public static Zentenex.Helper.PrefabsManager.CategoryBase RoleColors()
        {
            var roles = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.ColorCategory>();
            roles.name = "DurakRoleColors";
            foreach (var role in new[] { "Attacker", "Defender", "ThrowUp", "Pending", "Spectator" })
            {
                roles.Dictionary[role] = Color.white;
                roles.Dictionary[role + "Back"] = Color.white;
            }
            return roles;
        }

        private static void Table(SceneBuilder s)
        {
            s.Add("GameTableCore.ZonesData");
            // The touches' event system: the player's input system takes no touch without one.
            s.Add("UnityEngine.EventSystems.EventSystem").With("UnityEngine.EventSystems.StandaloneInputModule");
            var camera = s.Add("UnityEngine.Camera");
            camera.GameObject.tag = "MainCamera";
            camera.GameObject.transform.position = new Vector3(0, 0, -20);

            // First of the table's systems: the drops it reads in a frame are those of that frame.
            s.Add("GameTableCore.Systems.PlayerInputSystem")
                .Link("RayCastCamera", camera)
                .Fill("_cardDirectionAnchor")
                .Set("LayerHand", (LayerMask)LayerMask.GetMask("PlayerHand"))
                .Set("LayerCard", (LayerMask)LayerMask.GetMask("Card"))
                .Set("LayerTable", (LayerMask)LayerMask.GetMask("Table"))
                .Set("LayerTableHand", (LayerMask)LayerMask.GetMask("TableHand"))
                .Set("LayerSelected", (LayerMask)LayerMask.GetMask("Selected"))
                .Set("DragOnTable", Animation("DragOnTable", 0.1f))
                .GameObject.transform.position = new Vector3(0, -2, 0);
            s.Add("GameTableCore.Systems.GameTableSystem");
            var delay = s.Add("Assets.Scripts.GameTableCore.Systems.CardMoveDelaySystem");
            var cards = s.Add("GameTableCore.Systems.CardsSystem")
                .Link("_delaySystem", delay)
                .Set("PlayerHandLayer", "PlayerHand").Set("FreeCardLayer", "Card")
                .Set("SlotsCardMoveDelayName", new string[0]).Set("SlotsCardMoveDelayValue", new float[0])
                .Set("_tableSubzoneNames", new string[0]).Set("DisableShadowSlot", new string[0]);
            var animation = Named(cards.GameObject, "CardsAnimationEntity");
            var cardsAnimation = animation.AddComponent(Game("GameTableCore.Components.CardsAnimationComponent"));
            // Beside the cards, not among them: a card's index is its place among its siblings.
            Set(cardsAnimation, "CardAnimationCollections", Collections(cards.GameObject));
            Set(cardsAnimation, "_cardPrefab", CardPrefab());
            Set(cardsAnimation, "_categorySprite", "cards");
            Set(cardsAnimation, "_categoryColors", "cardscolors");

            var hand = s.Add("GameTableCore.Systems.PlayerHandSystem");
            var handAnimation = Named(hand.GameObject, "PlayerHand", new Vector3(0, -7, 0));
            var handComponent = handAnimation.AddComponent(Game("GameTableCore.Components.PlayerHandAnimationComponent"));
            Set(handComponent, "ActiveCamera", camera.Component);
            Set(handComponent, "PaddingNames", new string[0]);
            Set(handComponent, "PaddingStart", new float[0]);
            Set(handComponent, "PaddingEnd", new float[0]);
            foreach (var name in new[] { "SlotMoveAnimation", "ToTrashAnimation", "InPlayerHand", "TableSlotToPlayerHand" })
                Set(handComponent, name, Animation(name, 0.1f));
            Set(handComponent, "CardPositions", Animation("CardPositions", 0.1f, new Vector3(-8, -7, 0), new Vector3(8, -7, 0)));

            var zones = s.Add("GameTableCore.Systems.ZonesOnTableSystem");
            var slots = Named(zones.GameObject, "SubZoneAnimationEntity");
            var layout = slots.AddComponent<TransformStates>();
            var slotsComponent = slots.AddComponent(Game("GameTableCore.Components.ZonesOnTableAnimationComponent"));
            foreach (var name in new[] { "OpponentsToTableZone", "PlayerToTableZone", "MoveZone" })
                Set(slotsComponent, name, Animation(name, 0.1f));
            var subzones = new Transform[Slots];
            for (int i = 1; i <= Slots; i++)
            {
                var slot = Named(slots, "TableSubzone" + i, new Vector3(-7.5f + 2.5f * i, 1, 0));
                subzones[i - 1] = slot.transform;
                Collider(slot, "Table", new Vector3(2, 2.5f, 0.1f));
                Named(slot, "Transfer");
                // The transfer's countdown: a timeline its director plays.
                var timeout = Named(slot, "TransferLock").AddComponent(Game("Assets.Scripts.GameTableCore.Components.ZonesOnTable.TransferTimeout"));
                Placeholders.Fill(timeout, "_director");
                ((UnityEngine.Playables.PlayableDirector)timeout.GetType().GetField("_director", Members).GetValue(timeout)).playableAsset =
                    ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
                Named(slot, "Highlight");
            }
            Set(slotsComponent, "SubZone", subzones);
            // The slots' one layout, as laid out here.
            layout.DeepCount = 1;
            layout.Names = new string[Slots + 1];
            layout.StatesDeep = new TransformStateDeep[Slots + 1];
            for (int i = 0; i <= Slots; i++)
            {
                layout.Names[i] = i == 0 ? "default" : "zonecount" + i;
                layout.StatesDeep[i] = new TransformStateDeep(slots.transform, layout.DeepCount);
            }
            // Behind the slots: a drop on the table outside them.
            var table = new GameObject("Table");
            table.transform.SetParent(zones.GameObject.transform, false);
            table.transform.position = new Vector3(0, 1.5f, 0.5f);
            Collider(table, "Table", new Vector3(18, 6, 0.1f));

            var deck = s.Add("GameTableCore.Components.DeckSystem").Fill("CardsCount").Set("_toTrash", Animation("DeckToTrash", 0.1f));
            deck.GameObject.transform.position = new Vector3(10, 1, 0);
            Named(deck.GameObject, "TrumpSuit").AddComponent<SpriteRenderer>();
            Named(Named(deck.GameObject, "PlaceHolder"), "DeckShadow");
            Named(deck.GameObject, "Trump", new Vector3(10, 0, 0));

            var trash = s.Add("GameTableCore.Systems.TrashSystem").Set("ZoneName", "Trash").Set("SubzoneAnimationNames", new string[0])
                .Set("_defToTrash", Animation("DefToTrash", 0.1f)).Set("AnimToTrash", Animation("AnimToTrash", 0.1f));
            trash.GameObject.transform.position = new Vector3(-10, 1, 0);
            // The trash's piles, one after another.
            for (int i = 0; i < Slots; i++)
                Named(trash.GameObject, "Pile" + i, new Vector3(-10, 1 + 0.1f * i, 0));

            var opponents = s.Add("GameTableCore.Systems.OpponentsViewSystem")
                .Set("FromTableSlotAnimation", Animation("FromTableSlot", 0.1f)).Set("_toTrash", Animation("OpponentToTrash", 0.1f));
            opponents.With("TransformStates");
            for (int i = 0; i < 5; i++)
            {
                var seat = Named(opponents.GameObject, "Opponent" + i, new Vector3(-8 + 4 * i, 7, 0));
                var view = seat.AddComponent(Game("Assets.Scripts.GameTableCore.Components.OpponentViewComponent"));
                Placeholders.Fill(view, "_roleIndicator._roleIndicatorRings._firstRing", "_roleIndicator._roleIndicatorRings._secondRing",
                                  "_roleIndicator._playableDirector", "_defenderAnimation",
                                  "_nameComponent._nameBorder", "_nameComponent._nameTextMesh", "_timer._timeLabel", "_timer._timeSlider",
                                  "_timer._sliderBackImage", "_timer._sliderFrontImage", "_timer._sliderBorderImage", "ChipsSlot", "_waitingGroup",
                                  "_readyState", "_cardCount", "_cardsImages", "_cardsCountBg", "_cardHand", "_cardHandPivot", "_profileButton",
                                  "_hatComponent._image", "_leagueIcon", "_shadowLeagua", "_friendshipIndicator", "_emojiMessageComponent",
                                  "_textMessageComponent._animation", "_textMessageComponent._text", "_stateMessageComponent._animation",
                                  "_stateMessageComponent._background", "_stateMessageComponent._text");
                // The defender's marker: its director holds one of its two timelines.
                var forward = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
                var backward = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
                forward.name = "DefenderForward";
                backward.name = "NoDefenderBackward";
                Set(view, "_defenderForward", forward);
                Set(view, "_noDefenderBackward", backward);
                ((UnityEngine.Playables.PlayableDirector)view.GetType().GetField("_defenderAnimation", Members).GetValue(view)).playableAsset = backward;
            }

            s.Add("Assets.Scripts.GameTableCore.Systems.InputReceiverSystem");
            s.Add("GameTableCore.Systems.ResetGameSystem");
        }

        /// <summary>
        /// The table's system messages (SystemMessages, in its shared UI, which lives on across tables): the global message and
        /// its tween, the error report's record-sending banner (a fade played forward, then back) and the content its pooled
        /// presence hints go under ("UserActions").
        /// </summary>
        private static void SystemMessages(SceneBuilder.Root ui)
        {
            var messages = ui.Child("Assets.Scripts.UI.Messages.SystemMessages.SystemMessages").Fill("_globalMessage", "_globalMessageAnimation");
            if (messages.GameObject == null)
                return;
            Named(messages.GameObject, "UserActions");
            Set(messages.Component, "_gameRecordMessagesAnimator", Scenes.Fade(Named(messages.GameObject, "GameRecordMessages")));
        }

        /// <summary>The players' presence hint SystemMessages takes from "system_messages" ("UserAction"): a name, an action and a fade in and out.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase UserActionHints()
        {
            var holder = ScriptableObject.CreateInstance<Holder>();
            Placeholders.FillPrefab(holder, "Prefab");
            var prefab = holder.Prefab;
            prefab.name = "UserAction";
            var hint = prefab.AddComponent(Game("Assets.Scripts.UI.Messages.SystemMessages.RoomUserPresenceHint"));
            Placeholders.Fill(hint, "_nameUser", "_action");
            Set(hint, "_animator", Scenes.Fade(prefab));
            var category = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.GameObjectCategory>();
            category.name = "system_messages";
            category.Dictionary[prefab.name] = prefab;
            return category;
        }

        /// <summary>The card: a "Shadow" image under it, and a box collider the player's touch finds it by.</summary>
        private static GameObject CardPrefab()
        {
            var holder = ScriptableObject.CreateInstance<Holder>();
            Placeholders.FillPrefab(holder, "Prefab");
            var prefab = holder.Prefab;
            prefab.name = "Card";
            Named(prefab, "Shadow").AddComponent<Image>();
            prefab.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.5f, 0.1f);
            return prefab;
        }

        /// <summary>The moves' animations by name; each falls back to "default", a short straight move.</summary>
        private static ProgramAnimationCollections Collections(GameObject parent)
        {
            var collections = Named(parent, "Animations");
            var viewer = Named(collections, "default").AddComponent<BezierViewer>();
            viewer.ControlledAnimation = Animation("default", 0.1f);
            return collections.AddComponent<ProgramAnimationCollections>();
        }

        /// <summary>An animation of one level: a straight line (from, to) taking the given seconds.</summary>
        private static ProgramAnimation Animation(string name, float seconds, Vector3 from = default, Vector3 to = default)
        {
            var animation = ScriptableObject.CreateInstance<ProgramAnimation>();
            animation.name = name;
            animation.AddLod();
            animation.TimeController[0] = seconds;
            animation.UseScale[0] = true;
            animation.MovedSplines[0] = new Bezier { StartPoint = from, EndPoint = to };
            return animation;
        }

        private static void Collider(GameObject target, string layer, Vector3 size)
        {
            target.layer = LayerMask.NameToLayer(layer);
            target.AddComponent<BoxCollider>().size = size;
        }

        private static GameObject Named(GameObject parent, string name, Vector3? position = null)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            if (position.HasValue)
                child.transform.position = position.Value;
            return child;
        }

        private static System.Type Game(string name)
        {
            return typeof(GameTableCore.ZonesData).Assembly.GetType(name, true);
        }

        private static void Set(Component component, string field, object value)
        {
            component.GetType().GetField(field, Members).SetValue(component, value);
        }

        /// <summary>Holds a prefab reference while Placeholders makes it (a prefab is made through a field).</summary>
        private sealed class Holder : ScriptableObject
        {
            public GameObject Prefab;
        }
    }
}
