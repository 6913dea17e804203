/*
 * Shows a view on top of the existing ones without removing any of them from the view list or
 * sending any to the Pool layer. Starting from the front of the list, it hides views. For a
 * Template view, it hides the leading Template views and stops before the first Unique one. For a
 * Unique view, it hides views up to and including the first Unique one. It attaches the new view
 * only after starting those hides and then shows it; the rest of the flow is ShowCommand's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.Helpers.Extensions;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    internal class PushFirstCommand : ShowCommand
    {
        public PushFirstCommand(UIView view, LinkedList<UIView> views, Action<UIView> completed) : base(view, views, completed)
        {
        }

        protected override IEnumerator PrepareToShow()
        {
            UILayer parentLayer;
            switch (View.UIViewType)
            {
                case UIViewType.Template:
                    parentLayer = LayersController.GetLayer("Dialogs");
                    break;
                case UIViewType.Unique:
                    parentLayer = LayersController.GetLayer("NextActiveWindow");
                    break;
                default:
                    throw new NotImplementedException();
            }

            // IsChanging stays true from here until the new view finishes showing.
            parentLayer.IsChanging = true;
            foreach (var view in _views)
            {
                if(View.UIViewType == UIViewType.Template && view.UIViewType == UIViewType.Unique)
                    break;
                // The hides are started here but not awaited; ShowCommand.Execute loops on
                // IsAllCoroutineDone before it completes.
                StartCoroutine(view.Hide());
                if(view.UIViewType == UIViewType.Unique)
                    break;
            }

            parentLayer.Attach(View);
            yield return View.Show();
            parentLayer.IsChanging = false;
        }
    }
}
