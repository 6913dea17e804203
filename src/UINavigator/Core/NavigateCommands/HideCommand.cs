/*
 * Hides a view held in a LinkedList stack whose First node is the top, then re-shows whatever
 * should become visible underneath. Execute turns the event system off and runs Hide. It then
 * waits for every coroutine Hide started through StartCoroutine before re-enabling input, firing
 * the completion callback, notifying the controller and marking the command finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UINavigator.Core.NavigateCommands.Cancel;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    public sealed class HideCommand : NavigateCommandBase
    {
        private LinkedList<UIView> _views;

        public HideCommand(UIView view,
            LinkedList<UIView> views,
            Action<UIView> completed)
            : base(view, completed)
        {
            _views = views;
        }

        public override IEnumerator Execute()
        {
            State = CommandState.Started;
            NavigationController.Instance.Logger.Log($"Hide view: {View.MapName}");
            NavigationController.Instance.SetActiveEventSystem(false);

            yield return Hide();

            // Hide starts some removals and shows without waiting on them, so input stays off
            // until all of them report done.
            while (!IsAllCoroutineDone())
            {
                yield return null;
            }

            NavigationController.Instance.SetActiveEventSystem(true);
            OnCompleted();
            NavigationController.Instance.OnViewChanged();
            State = CommandState.Finished;
        }

        public override IEnumerator Unexecute()
        {
            throw new NotImplementedException();
        }

        private IEnumerator Hide()
        {
            // A queued show for the same map name is cancelled so the view does not reappear after
            // this hide.
            CancellationObservable.Cancel(typeof(PendingShowCommand), View.MapName);

            if (_views.Count == 0)
            {
                yield break;
            }

            // A view that is already hidden is dropped from the stack and removed, without
            // re-showing anything beneath it.
            if (View.ViewState == UIView.State.Hidden)
            {
                _views.Remove(View);
                yield return View.Remove();
                yield break;
            }

            // Membership is checked by map name, not by reference.
            if (!_views.Any(v => v.MapName.Equals(View.MapName)))
            {
                NavigationController.Instance.Logger.LogWarning($"The view wasn't found in the stack. View: {View.MapName}");
                yield break;
            }

            switch (View.UIViewType)
            {
                // The scan runs from the top down. If this view is met first, it and every view
                // above it are removed together; if another unique view is met first, only this
                // view is removed and an error is logged.
                case UIViewType.Unique:
                {
                    var isViewAlreadyRemoved = false;
                    var uiViewNode = _views.First;
                    for (var i = 0; i < _views.Count; i++)
                    {
                        if (uiViewNode.Value.UIViewType == UIViewType.Unique
                            && uiViewNode.Value.MapName.Equals(View.MapName))
                        {
                            break;
                        }

                        if (uiViewNode.Value.UIViewType == UIViewType.Unique
                            && !uiViewNode.Value.MapName.Equals(View.MapName))
                        {
                            NavigationController.Instance.Logger.LogError($"Trying to hide unique view which isn't hidden and not on the top of the stack. Top view: {uiViewNode.Value.MapName}; View to hide: {View.MapName}");
                            _views.Remove(View);
                            StartCoroutine(View.Remove());
                            isViewAlreadyRemoved = true;
                            break;
                        }

                        uiViewNode = uiViewNode.Next;
                    }

                    if (!isViewAlreadyRemoved)
                    {
                        // Example: with the stack top-down as [T1, T2, U-target, U-other], T1, T2
                        // and U-target are removed, and removal stops at U-target because it is
                        // unique.
                        while (_views.Count > 0)
                        {
                            var uiView = _views.First.Value;
                            StartCoroutine(uiView.Remove());
                            _views.RemoveFirst();
                            if (uiView.UIViewType == UIViewType.Unique)
                            {
                                break;
                            }
                        }
                    }

                    // Walks the remaining stack from the top. The first template is shown and
                    // later templates are skipped; the first unique view is shown and awaited, and
                    // the walk ends there.
                    var isTemplateViewShown = false;
                    foreach (var stackView in _views)
                    {
                        if (stackView.UIViewType == UIViewType.Template && isTemplateViewShown)
                        {
                            continue;
                        }

                        if (stackView.UIViewType == UIViewType.Unique)
                        {
                            // GetLayer returns null for an unregistered name, so the
                            // "NextActiveWindow" and "ActiveWindow" layers must already be
                            // registered here.
                            var parent = LayersController.GetLayer("NextActiveWindow");
                            parent.IsChanging = true;
                            // The view is shown under "NextActiveWindow", and only after its show
                            // completes is it re-attached to "ActiveWindow"; each layer is flagged
                            // as changing in the meantime.
                            parent.Attach(stackView);

                            yield return stackView.Show();
                            parent.IsChanging = false;

                            parent = LayersController.GetLayer("ActiveWindow");
                            parent.IsChanging = true;
                            parent.Attach(stackView);
                            parent.IsChanging = false;
                            break;
                        }

                        StartCoroutine(stackView.Show());

                        // This tests the view being re-shown, so only the first template view
                        // below is shown.
                        if(stackView.UIViewType == UIViewType.Template)
                        {
                            isTemplateViewShown = true;
                        }
                    }

                    break;
                }
                case UIViewType.Template:
                {
                    // The "Dialogs" layer stays flagged as changing until the template is removed
                    // and any template beneath it is shown; that layer must be registered.
                    var parent = LayersController.GetLayer("Dialogs");
                    parent.IsChanging = true;

                    StartCoroutine(View.Remove());
                    _views.Remove(View);

                    // A unique view that becomes the new top is left untouched, while a template
                    // is shown and awaited only if it is not already shown.
                    if (_views.Count > 0)
                    {
                        var stackView = _views.First.Value;
                        switch (stackView.UIViewType)
                        {
                            case UIViewType.Unique:
                                break;
                            case UIViewType.Template:
                                if (stackView.ViewState != UIView.State.Shown)
                                {
                                    yield return stackView.Show();
                                }
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                    }

                    parent.IsChanging = false;
                    break;
                }

                default:
                    throw new NotImplementedException();
            }
        }
    }
}
