using Assets.Scripts.UI.Views.Shared;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
    /// <summary>
    /// The exit dialog, found by its class name (SelectTableActivity's Close shows "ExitAppDialog" by name, ExitAppView hides
    /// it by that name); its prefab holds the ExitAppView content with the exit and cancel buttons.
    /// </summary>
    class ExitAppDialog : BaseUIView
    {
    }
}
