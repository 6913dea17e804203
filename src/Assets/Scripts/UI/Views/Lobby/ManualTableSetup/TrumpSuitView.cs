/*
 * One selectable trump suit whose GameObject name is the suit key. Its button handler passes that
 * name to the parent TrumpSuitsView, which calls UpdateSelection on every suit view. Only the view
 * whose name equals the chosen suit gets the highlight color from resources, and the others turn
 * white.
 */
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class TrumpSuitView : MonoBehaviour
    {
        [SerializeField]
        private Image _selection = null;

        [SerializeField]
        private TrumpSuitsView _parentView = null;

        public void UpdateSelection(string suit)
        {
            _selection.color = (name == suit)
                ? (Color)ResourcesSystem.GetObject(new ElementCategory("DurakRoleColors", "Defender"))
                : Color.white;
        }

        public void OnSelectButtonClicked()
        {
            _parentView.UpdateSelection(name);
        }
    }
}
