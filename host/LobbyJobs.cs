using System;
using System.Collections.Generic;
using UINavigator.Core;
using UnityEngine;
using static Host.SocialJobs;

namespace Host
{
    /// <summary>The lobby's own jobs (`--job NAME`), run by the social jobs' step runner: `exit`.</summary>
    public static class LobbyJobs
    {
        private const string ExitView = "Assets.Scripts.UI.Views.Lobby.Body.ExitAppView";

        /// <summary>Sets the job's steps on the options; false for a job of another file.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "exit")
                return false;
            options.AfterLobby = Steps(Exit(options.Report), name, options.Report);
            return true;
        }

        /// <summary>
        /// The back key on the lobby's root screen. The sign-in offer over it (AuthenticationActivity) ignores the back key
        /// and stays until a sign-in, so the player signs in with VK there and the bind's result's ok button hides them both.
        /// With the lobby's table list on top he presses the back key: SelectTableActivity's Close shows the exit dialog by
        /// name (ExitAppDialog, its content ExitAppView), whose cancel button (the prefab's call, OnCancelButtonClicked) hides it.
        /// </summary>
        private static List<Step> Exit(Action<string> report)
        {
            const string Auth = "Assets.Scripts.LobbyUI.Authentication.AuthenticationActivity";
            const string BindResult = "Assets.Scripts.Authentication.AccountBindResultDialog";
            Func<string> top = () => NavigationController.IsInitialized ? NavigationController.Instance.CurrentView?.MapName : null;
            string shown = null;
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => BackToLobby() && top() == "AuthenticationActivity" && Button(Hands.Find(Auth), "_vkButton") != null,
                    r => Tap(Hands.Find(Auth), "_vkButton") ? "user: presses VK in the sign-in offer" : null),
                new Step("the bind's result shown", r => top() == "AccountBindResultDialog" && IsShown(Hands.Find(BindResult)) && Button(Hands.Find(BindResult), "_okButton") != null,
                    r => Tap(Hands.Find(BindResult), "_okButton") ? "user: presses ok in the bind's result, which hides the sign-in offer" : null),
                new Step("the table list on top", r => top() == "SelectTableActivity", r =>
                {
                    Input.SimulateKey(KeyCode.Escape, true);
                    return "user: presses the back key";
                }),
                new Step("the exit dialog shown", r => top() == "ExitAppDialog" && IsShown(NavigationController.Instance.CurrentView)
                    && Hands.WireChild(ExitView, "CancelButton", "OnCancelButtonClicked"), r =>
                {
                    Input.SimulateKey(KeyCode.Escape, false);
                    var content = Hands.Find(ExitView);
                    shown = $"the back key showed {top()} over {Screens.Current().Split(" over ")[1]} with its content {content.GetType().Name} (in the dialog {content.transform.parent.name}, on screen {content.gameObject.activeInHierarchy})";
                    return Hands.TapChild(ExitView, "CancelButton") ? "user: presses the exit dialog's cancel button" : null;
                }),
                new Step("the exit dialog hidden", r => top() == "SelectTableActivity", r =>
                {
                    report($"job exit done: {shown}; the cancel button hid it, showing {Screens.Current()}");
                    return null;
                }),
            };
        }
    }
}
