/*
 * Information dialog with a single close button. Init passes title, message and callback to the
 * base view, sets the close label, subscribes Close to the OnClose event and caches the CloseBtn
 * child's Button and ResourcesButton. Both click handlers raise OnClose, which closes the dialog.
 */
using System;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.DialogsManager.Base;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zentenex.Helper;
namespace Zentenex.Modules.DialogsManager.Template
{
    [ConfigEventInView(typeof(DialogEvents))]
    public class DialogInfo : DialogView<DialogModelView>
    {
        [BindProperty(typeof(Text), nameof(CloseBtnText), "text")]
        public string CloseBtnText {
            get => GetPropertyValue(() => CloseBtnText); 
            set => OnPropertyChanged(() => CloseBtnText, value);
        }
        
        
        public Button CloseButton { get; private set; }
        public ResourcesButton CloseButtonRes { get; private set; }
        public enum DialogEvents
        {
            OnClose
        }
        
        /// <summary>
        /// Raises OnClose, to which Init subscribes Close. ClickStandartButton forwards here, so
        /// overriding this changes what both handlers do.
        /// </summary>
        [BindAction(typeof(ResourcesButton), typeof(UnityAction), "CloseBtn", "onClick")]
        public virtual void Click()
        {
            Events.Run(DialogEvents.OnClose);
        }

        [BindAction(typeof(Button), typeof(UnityAction), "CloseBtn", "onClick")]
        public virtual void ClickStandartButton()
        {
            Click();
        }

        /// <summary>
        /// A null closeText falls back to OK. CloseButton and CloseButtonRes stay null until this
        /// runs, and either one is null when CloseBtn lacks that component.
        /// </summary>
        public void Init(string title = null, string message = null, string closeText = null, Action<String> callBack = null)
        {
            base.Init(title, message, callBack);
            if (closeText != null)
            {
                CloseBtnText = closeText;
            }
            else
            {
                CloseBtnText = "OK";
            }

            Events[DialogEvents.OnClose].AddListener(Close);

            var obj = transform.FindChildDeep("CloseBtn");
            CloseButton = obj.GetComponent<Button>();
            CloseButtonRes = obj.GetComponent<ResourcesButton>();
        }
    }
}
