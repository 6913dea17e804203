/*
 * A player's card zone in the manual table setup that also shows a one-letter role in a matching
 * color. SetRole turns a role into its letter and into a color read from resources, and the bound
 * properties push both into the RoleText label. The string overload maps a letter back to a role
 * through the table built in Awake. A press on the bound button runs a component event, which
 * Start routes to OnClick and then out through the public click event.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.ManualTableSetup
{
    internal class PlayerView : ZoneView
    {
        public enum RoleType
        {
            Attacker,
            Defender,
            Pending
        }

        /// <summary>
        /// Letter-to-role table filled in Awake. SetRole(string) reads it, so that overload can
        /// only be used after Awake has run.
        /// </summary>
        private Dictionary<string, RoleType> _rolesMatch;

        public PlayerView() : base()
        {
        }

        [BindProperty(typeof(Text), "RoleText", "text", awake: true)]
        public string Role
        {
            get { return this.GetPropertyValue<string>(() => Role); }
            protected set { this.OnPropertyChanged<string>(() => Role, value); }
        }

        [BindProperty(typeof(Text), "RoleText", "color", awake: true)]
        protected Color RoleColor
        {
            get { return this.GetPropertyValue<Color>(() => RoleColor); }
            set { this.OnPropertyChanged<Color>(() => RoleColor, value); }
        }

        [BindAction(typeof(Button), typeof(UnityAction), "AttackerButton", "onClick", awake: true)]
        public void Click()
        {
            Events.Run(ComponentEvent.AttackerButtonClicked);
        }

        public event EventHandler AttackerButtonClicked;

        public override void Awake()
        {
            base.Awake();
            
            _rolesMatch = new Dictionary<string, RoleType>
            {
                { "A", RoleType.Attacker },
                { "D", RoleType.Defender },
                { "P", RoleType.Pending },
            };
        }

        public override void Start()
        {
            base.Start();

            Events[ComponentEvent.AttackerButtonClicked].AddListener(OnClick);
        }

        /// <summary>
        /// Each case writes the letter first and then the color stored under the same resource
        /// category. A letter written here can therefore be passed back to the string overload and
        /// gives the same role.
        /// </summary>
        public void SetRole(RoleType role)
        {
            switch (role)
            {
                case RoleType.Attacker:
                    Role = "A";
                    RoleColor = (Color)ResourcesSystem.GetObject(new ElementCategory("DurakRoleColors", "Attacker"));
                    break;
                case RoleType.Defender:
                    Role = "D";
                    RoleColor = (Color)ResourcesSystem.GetObject(new ElementCategory("DurakRoleColors", "Defender"));
                    break;
                case RoleType.Pending:
                    Role = "P";
                    RoleColor = (Color)ResourcesSystem.GetObject(new ElementCategory("DurakRoleColors", "Pending"));
                    break;
                default:
                    // Reached only by values outside the three named members, for example a cast
                    // integer such as (RoleType)7.
                    throw new ArgumentOutOfRangeException("role", role, null);
            }
        }

        /// <summary>
        /// Reverse of the enum overload: "D" picks the D case and its color. A letter that is not a
        /// key, lowercase included, makes the dictionary indexer throw KeyNotFoundException, and
        /// null throws ArgumentNullException.
        /// </summary>
        public void SetRole(string roleLetter)
        {
            SetRole(_rolesMatch[roleLetter]);
        }
        
        private void OnClick()
        {
            AttackerButtonClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
