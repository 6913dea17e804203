/*
 * Panel that announces a new level. SetData writes the level number and the chip amount (with a
 * sprite tag after it) to bound text properties, then sets the animator's Show flag. Start must
 * have run first, since it fetches the Animator that SetData uses.
 */
using Assets.Scripts.Extensions;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Config;
using Assets.Scripts.Services;
using GameTableCore.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using Assets.Scripts.PlayerData;

namespace UI.Messages.SystemMessages
{
    public class LevelNext : View<ModelView>
    {
        private Animator _animator;
        /// <summary>
        /// Example: 1500 chips becomes "1500   &lt;sprite=0&gt;", and TextMeshPro draws the sprite.
        /// </summary>
        private const string MaskChips = "{0}   <sprite=0>";

        [BindProperty(typeof(Text), "Level", "text", "", true)]
        private string Level
        {
            get => GetPropertyValue(() => Level);
            set => OnPropertyChanged(() => Level, value);
        }
        
        [BindProperty(typeof(TextMeshProUGUI), "Chips", "text", "", true)]
        private string Chips
        {
            get => GetPropertyValue(() => Chips);
            set => OnPropertyChanged(() => Chips, value);
        }

        public override void Start()
        {
            base.Start();
            _animator = GetComponent<Animator>();
        }

        public void SetData(int level, long chips)
        {
            Level = level.ToString();
            Chips = string.Format(MaskChips, chips);
            _animator.SetBool("Show", true);
        }
    }
}
