/*
 * Re-runs a UI component's disable and enable callbacks by sending OnDisable, then OnEnable, to
 * its GameObject.
 */
using UnityEngine.EventSystems;

namespace Zentenex.Helper.UI.Extension
{
    public static class UIBehaviourExtension
    {
        public static void Reload(this UIBehaviour ui)
        {
            ui.SendMessage("OnDisable", ui);
            ui.SendMessage("OnEnable", ui);
        }
    }
}
