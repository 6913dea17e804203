/*
 * A tutorial view for text-only pages: three string properties are bound to Text components, and
 * the overrides route the pages' header, body and button calls into those properties.
 */
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class InfoView : TutorialView
    {
        [BindProperty(typeof(Text), nameof(Header), "text")]
        public string Header
        {
            get => GetPropertyValue(() => Header);
            set => OnPropertyChanged(() => Header, value);
        }

        [BindProperty(typeof(Text), nameof(Text), "text")]
        public string Text
        {
            get => GetPropertyValue(() => Text);
            set => OnPropertyChanged(() => Text, value);
        }
        
        [BindProperty(typeof(Text), nameof(ButtonText), "text")]
        public string ButtonText
        {
            get => GetPropertyValue(() => ButtonText);
            set => OnPropertyChanged(() => ButtonText, value);
        }

        /// <summary>
        /// Pages call these through TutorialView, so a page backed by InfoView changes its labels
        /// without knowing the concrete view type.
        /// </summary>
        public override void ChangeMainText(string text)
        {
            Text = text;
        }

        public override void ChangeHeaderText(string text)
        {
            Header = text;
        }

        public override void ChangeButtonText(string text)
        {
            ButtonText = text;
        }
    }
}
