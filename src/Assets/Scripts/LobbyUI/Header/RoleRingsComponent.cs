/*
 * Gives both role rings the same role color and a role-specific ring sprite keyed as RoleRing plus
 * the role, such as RoleRingAttacker in the activity_game table.
 */
using model;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Header
{
    internal class RoleRingsComponent : MonoBehaviour
    {
        [SerializeField] private Image _firstRing;
        [SerializeField] private Image _secondRing;
        
        public void UpdateRole(string role)
        {
            var roleColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: role));

            _firstRing.color = roleColor;
            _secondRing.color = roleColor;
            
            // The as cast yields a null sprite rather than an exception when the stored object is
            // not a Sprite.
            _firstRing.sprite = (ResourcesSystem.GetObject(new ElementCategory(categoryTable: "activity_game", elementKey: $"RoleRing{role}")) as Sprite);
            _secondRing.sprite = (ResourcesSystem.GetObject(new ElementCategory(categoryTable: "activity_game", elementKey: $"RoleRing{role}")) as Sprite);
        }
    }
}
