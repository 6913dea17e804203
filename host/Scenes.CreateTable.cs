using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string CreateGame = "Assets.Scripts.UI.Views.Lobby.CreateGame.";

        /// <summary>
        /// The new game screen's choices as its prefab holds them: a group (ButtonsContainerView) of buttons for the
        /// players, one for the deck and one for the variant, each button holding the value it picks (its "_text") and
        /// its caption ("Text"; the variants also their icon, "Icon"), and the private table's tumbler with its toggle.
        /// The buttons' clicks are their prefab's calls, wired by the host on the shown copy (CreateJobs).
        /// </summary>
        private static void NewGameChoices(SceneBuilder.Root begin)
        {
            if (begin.GameObject == null)
                return;
            Choices(begin, "_playersCountButtonsContainer", "PlayersCountContainer", "2", false,
                    ("2", "TwoPlayersContainer"), ("3", "ThreePlayersContainer"), ("4", "FourPlayersContainer"), ("5", "FivePlayersContainer"), ("6", "SixPlayersContainer"));
            Choices(begin, "_cardsCountButtonsContainer", "CardsCountContainer", "36", false, ("24", "Cards24"), ("36", "Cards36"), ("52", "Cards52"));
            Choices(begin, "_gameKindButtonsContainer", "GameKindContainer", "Transfer", true, ("Transfer", "TransferKind"), ("Throwing", "ThrowingKind"));
            Sprites("game_kinds", "Transfer", "Throwing");
            begin.Fill("_privateTableTumbler._toggle");
        }

        /// <summary>The new game screen's filter colours ("Colors", local resources that no asset here holds): a picked button yellow, the others grey.</summary>
        private static Zentenex.Helper.PrefabsManager.CategoryBase FilterColors()
        {
            var filters = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.ColorCategory>();
            filters.name = "Colors";
            filters.Dictionary["EnableFilterBackground"] = filters.Dictionary["EnableFilter"] = Color.yellow;
            filters.Dictionary["DisableFilterBackground"] = filters.Dictionary["DisableFilter"] = Color.gray;
            return filters;
        }

        private static void Choices(SceneBuilder.Root begin, string field, string name, string byDefault, bool icons, params (string value, string name)[] buttons)
        {
            var container = Control<RectTransform>(begin.GameObject, name).gameObject.AddComponent(Game(CreateGame + "ButtonsContainerView"));
            Set(container, "_parameterByDefault", byDefault);
            begin.Set(field, container);
            var views = Array.CreateInstance(Game(CreateGame + "RoomParameterButtonView"), buttons.Length);
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = Control<Image>(container.gameObject, buttons[i].name).gameObject;
                button.AddComponent<Button>();
                Control<Text>(button, "Text");
                if (icons)
                    Set(Control<Zentenex.Modules.ResourcesUI.ResourcesImage>(button, "Icon"), "_categoryResources", "game_kinds");
                var view = button.AddComponent(Game(CreateGame + (icons ? "RoomParameterImageButtonView" : "RoomParameterTextButtonView")));
                Set(view, "_text", buttons[i].value);
                view.GetType().BaseType.GetField("_buttonsContainer", BindingFlagsAll).SetValue(view, container);
                views.SetValue(view, i);
            }
            Set(container, "_buttons", views);
        }
    }
}
