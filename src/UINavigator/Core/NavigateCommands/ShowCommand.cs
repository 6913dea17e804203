/*
 * Shows a view and updates the shared view list, whose first node is the controller's current
 * view. Execute disables input through the event system, runs PrepareToShow and then Show, and
 * loops until IsAllCoroutineDone returns true. It then re-enables input, calls the completion
 * callback and raises the controller's ViewChanged. Subclasses change the transition by overriding
 * PrepareToShow or Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    public class ShowCommand : NavigateCommandBase
    {
        /// <summary>
        /// When the command is created through NavigationController.Show, this is the same list
        /// instance the controller holds, so changes made here move CurrentView.
        /// </summary>
        protected LinkedList<UIView> _views;
        
        public ShowCommand(UIView view, LinkedList<UIView> views, Action<UIView> completed) : base(view, completed)
        {
            _views = views;
        }

        public override IEnumerator Execute()
        {
            State = CommandState.Started;
            // Input stays off for the whole transition, including the wait on started coroutines.
            NavigationController.Instance.SetActiveEventSystem(false);
            
            NavigationController.Instance.Logger.Log("Showing view: " + View.MapName);

            
            yield return PrepareToShow();
            yield return Show();
            
            while (!IsAllCoroutineDone())
            {
                yield return null;
            }

            NavigationController.Instance.SetActiveEventSystem(true);
            OnCompleted();
            
            NavigationController.Instance.OnViewChanged();
            State = CommandState.Finished;
        }

        /// <summary>
        /// Until Show moves it, the view waits on the "Dialogs" layer if it is a Template or on
        /// "NextActiveWindow" if it is Unique.
        /// </summary>
        protected virtual IEnumerator PrepareToShow()
        {
            UILayer parent;
            switch (View.UIViewType)
            {
                case UIViewType.Template:
                    parent = LayersController.GetLayer("Dialogs");
                    break;
                case UIViewType.Unique:
                    parent = LayersController.GetLayer("NextActiveWindow");
                    break;
                default:
                    throw new NotImplementedException();
            }

            parent.IsChanging = true;
            parent.Attach(View);
            // The loop walks from the front and always ends, because each pass either removes the
            // front node or meets a Unique view and breaks. For a Template target, leading
            // Template views are removed and destroyed through Remove, and a Unique view stops the
            // loop untouched. For a Unique target, Template views are removed the same way, and
            // the first Unique view is hidden and moved to the "Pool" layer but kept in the list.
            // Example: with [T1, T2, U1, U2] and a Unique target, T1 and T2 are removed, U1 is
            // hidden and pooled, and U2 is untouched.
            while (_views.Count > 0)
            {
                var removeView = _views.First.Value;
                switch (View.UIViewType)
                {
                    case UIViewType.Template:
                        if (removeView.UIViewType == UIViewType.Template)
                        {
                            StartCoroutine(removeView.Remove());
                            _views.RemoveFirst();
                        }

                        break;
                    case UIViewType.Unique:
                        if (removeView.UIViewType == UIViewType.Unique)
                        {
                            StartCoroutine(removeView.Hide());
                            // Pooled views stay in the list until the controller purges Pool views
                            // on a scene change.
                            LayersController.GetLayer("Pool").Attach(removeView);
                        }
                        else if (removeView.UIViewType == UIViewType.Template)
                        {
                            StartCoroutine(removeView.Remove());
                            _views.RemoveFirst();
                        }

                        break;
                    default:
                        throw new NotImplementedException();
                }

                if (removeView.UIViewType == UIViewType.Unique)
                    break;
            }

            yield return View.Show();
            parent.IsChanging = false;
        }

        /// <summary>
        /// A Unique view moves to "ActiveWindow", and the ParentLayer setter detaches it from its
        /// waiting layer; a Template view stays on "Dialogs". In both cases the view becomes the
        /// first node of the list.
        /// </summary>
        protected virtual IEnumerator Show()
        {
            UILayer parent;
            switch (View.UIViewType)
            {
                case UIViewType.Unique:
                    parent = LayersController.GetLayer("ActiveWindow");
                    break;
                case UIViewType.Template:
                {
                    _views.AddFirst(View);
                    yield break;
                }
                default:
                    throw new NotImplementedException();
            }
            
            parent.Attach(View);
            _views.AddFirst(View);
        }

        public override IEnumerator Unexecute()
        {
            throw new NotImplementedException();
        }
    }
}
