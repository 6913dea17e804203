using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const BindingFlags TutorialFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The lobby's tutorial view (LobbyManager's prefab, copied into the layer found by the name "TutorialWindow"): one
        /// animator over the two page views, each with the texts its bindings name and a full-screen mask at its mask path.
        /// </summary>
        private static void Tutorial(SceneBuilder s, SceneBuilder.Root lobby)
        {
            if (lobby.Component == null)
                return;
            new GameObject("TutorialWindow", typeof(RectTransform));
            TutorialPrefab(lobby);
        }

        /// <summary>The tutorial view's prefab in the owner's "_tutorialPrefab" (the lobby's, or the demonstration table's: TableUISystem).</summary>
        internal static void TutorialPrefab(SceneBuilder.Root owner)
        {
            owner.Prefab("_tutorialPrefab");
            var value = owner.Component.GetType().GetField("_tutorialPrefab", TutorialFields).GetValue(owner.Component);
            var prefab = value as GameObject ?? ((Component)value).gameObject;
            prefab.AddComponent<Animator>();
            prefab.AddComponent(TutorialClass("Assets.Scripts.UI.Tutorial.TutorialAnimatorHandler"));

            var info = PageView(prefab, "Assets.Scripts.UI.Tutorial.Pages.InfoView", "Header", "Text", "ButtonText");
            var instruction = PageView(prefab, "Assets.Scripts.UI.Tutorial.Pages.InstructionView", "Message");
            var content = instruction.Find("Message");
            SetOnView(instruction, "_content", content);
            SetOnView(instruction, "_arrow", TutorialChild(instruction.gameObject, "Arrow"));
            SetOnView(instruction, "_dialogMask", TutorialChild(instruction.gameObject, "DialogMask"));
            SetOnView(instruction, "_dialogVerticalLayout", Control<VerticalLayoutGroup>(instruction.gameObject, "DialogLayout"));
            instruction.Find("Mask").gameObject.AddComponent(TutorialClass("Assets.Scripts.UI.Tutorial.TutorialMaskReciver"));
        }

        /// <summary>
        /// The controls the tutorial's lobby pages point at, as the screens' prefabs hold them: the root screen's play
        /// button ("BodyPlayBtn") and its chips ("SoftCurrency", holding "SoftCurrencyButton"), and the new game screen
        /// (BeginGameActivity) with its choices (among them the two-players button) and its create-game button. The host
        /// wires their clicks on the shown copies (TutorialJobs).
        /// </summary>
        internal static void TutorialControls(SceneBuilder.Root preloader, SceneBuilder.Root selectTable)
        {
            if (selectTable.GameObject == null)
                return;
            Control<Button>(selectTable.GameObject, "BodyPlayBtn");
            Control<Button>(TutorialChild(selectTable.GameObject, "SoftCurrency").gameObject, "SoftCurrencyButton");
            var begin = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.CreateGame.BeginGameActivity"));
            if (begin.GameObject == null)
                return;
            NewGameChoices(begin);
            Control<Button>(begin.GameObject, "CreateGameButton");
        }

        private static Transform PageView(GameObject prefab, string typeName, params string[] texts)
        {
            var view = TutorialChild(prefab, typeName.Substring(typeName.LastIndexOf('.') + 1));
            view.gameObject.AddComponent(TutorialClass(typeName));
            foreach (var text in texts)
                Control<Text>(view.gameObject, text);
            Control<Image>(view.gameObject, "Mask");
            SetOnView(view, "_maskPath", "/Mask");
            return view;
        }

        private static RectTransform TutorialChild(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return (RectTransform)child.transform;
        }

        private static void SetOnView(Transform view, string field, object value)
        {
            var component = view.GetComponent(TutorialClass(view.name.Contains("Info") ? "Assets.Scripts.UI.Tutorial.Pages.InfoView" : "Assets.Scripts.UI.Tutorial.Pages.InstructionView"));
            for (var t = component.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, TutorialFields | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(component, value); return; }
            }
        }

        private static System.Type TutorialClass(string typeName)
        {
            return typeof(Object).Assembly.GetType(typeName);
        }
    }
}
