/*
 * Yes/no dialog view for any model view type. Clicks on the yes and no buttons, whether plain
 * Button or ResourcesButton, raise OnClickYes or OnClickNo on the view's Events.
 */
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.DialogsManager.Base;
using Zentenex.Modules.ResourcesUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zentenex.Helper;
namespace Zentenex.Modules.DialogsManager.Template
{
    public class DialogYesOrNo<T> : DialogView<T> where T : DialogModelView
    {
        public enum AllEvents
        {
            OnClickYes,
            OnClickNo
        }

        [BindAction(typeof(Button), typeof(UnityAction), "yes", "onClick")]
        public virtual void OnClickYes()
        {
            // Always raised with the AllEvents of DialogYesOrNo<DialogModelView>, whatever T is.
            // As a nested type of a generic class, DialogYesOrNo<T>.AllEvents for another T is a
            // separate enum, so listeners must subscribe with this one.
            Events.Run(DialogYesOrNo<DialogModelView>.AllEvents.OnClickYes);
        }

        [BindAction(typeof(Button), typeof(UnityAction), "no", "onClick")]
        public void OnClickNo()
        {
            Events.Run(DialogYesOrNo<DialogModelView>.AllEvents.OnClickNo);
        }

        [BindAction(typeof(ResourcesButton), typeof(UnityAction), "yes", "onClick")]
        public virtual void OnClickYesStandartBtn()
        {
            Events.Run(DialogYesOrNo<DialogModelView>.AllEvents.OnClickYes);
        }

        [BindAction(typeof(ResourcesButton), typeof(UnityAction), "no", "onClick")]
        public void OnClickNoStandartBtn()
        {
            Events.Run(DialogYesOrNo<DialogModelView>.AllEvents.OnClickNo);
        }
    }
}
