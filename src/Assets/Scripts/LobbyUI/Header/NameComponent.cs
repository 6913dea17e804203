/*
 * Shows a player's name and tints the name border with a color looked up by role in the
 * DurakRoleColors resource table.
 */
using model;
using Zentenex.Modules.ResourcesSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Header
{
    internal class NameComponent : MonoBehaviour
    {
        [SerializeField] private Image _nameBorder;
        [SerializeField] private TextMeshProUGUI _nameTextMesh;

        public void SetName(string name)
        {
            _nameTextMesh.text = name;
        }

        /// <summary>
        /// A Spectator is mapped to the Pending color key, so both roles draw the same border.
        /// Every other role string is used directly as the key.
        /// </summary>
        public void UpdateRole(string role)
        {
            Color roleColor;
            
            if (role != RoleType.Spectator)
                roleColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: role));
            else
                roleColor = (Color)ResourcesSystem.GetObject(new ElementCategory(categoryTable: "DurakRoleColors", elementKey: RoleType.Pending));

            _nameBorder.color = roleColor;
        }
    }
}
