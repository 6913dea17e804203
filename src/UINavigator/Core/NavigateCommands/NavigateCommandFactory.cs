/*
 * Builds the navigation commands the controller queues, using a navigation map that must be
 * attached first and that maps a view's MapName to a node with a method, a list of transactions
 * and a list of blockers. For a show, it wraps the node's rules in a condition delegate. If the
 * condition already holds, it returns a ShowCommand or PushFirstCommand; otherwise it returns a
 * PendingShowCommand that re-tests the same delegate each time it runs. For a hide, it first
 * cancels pending shows for that name and then returns a HideCommand for the first matching view.
 * Both paths read NavigationController.Instance for the shown views and the queued commands.
 */
using System;
using System.Collections.Generic;
using UINavigator.Core.NavigateCommands.Cancel;
using UINavigator.Core.NavigationMap;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    public sealed class NavigateCommandFactory : INavigateCommandFactory
    {
        /// <summary>
        /// Null until AttachNavigationMap is called; keyed by UIView.MapName.
        /// </summary>
        private Dictionary<string, NavigationMapNode> _map;


        public INavigateCommand GetShowNavigateCommand(UIView view, IEnumerable<UIView> views,
            Action<UIView> completed)
        {
            if (_map == null)
                throw new ArgumentNullException(nameof(_map), "No navigation map attached!");


            // A view missing from the map is logged here and yields null, which the controller
            // then logs as "No show command".
            if (!_map.ContainsKey(view.MapName))
            {
                NavigationController.Instance.Logger.LogError("Map not contains view by name: " + view.MapName);
                return null;
            }

            var node = _map[view.MapName];
            // The condition is captured so the same test can run now and later inside a
            // PendingShowCommand, reading live controller state on each call. Example:
            // transactions [A, B] with only A shown, and blockers [C] with C neither shown nor
            // queued by a ShowCommand, gives true.
            Func<bool> conditions = () =>
            {
                if (node.Transactions.Count == 0 && node.Blockers.Count == 0)
                {
                    return true;
                }

                // With no transactions this starts true; otherwise it becomes true once at least
                // one transaction view is shown.
                var isTransactionComplete = node.Transactions.Count == 0;
                foreach (var transaction in node.Transactions)
                {
                    isTransactionComplete |= NavigationController.Instance.IsViewActive(transaction);
                }
                if (isTransactionComplete)
                {
                    // A single "All" blocker means the view shows only when at most one view in
                    // views is Shown and no ShowCommand (PushFirstCommand included) is queued. If
                    // the transactions are not met, control falls to the loop below, which stops
                    // at once with false.
                    if (node.Blockers.Count == 1 && node.Blockers[0] == "All")
                    {
                        int shownViewsCount = 0;

                        foreach (var currentView in views)
                        {
                            if (currentView.ViewState == UIView.State.Shown)
                            {
                                shownViewsCount++;
                                if (shownViewsCount > 1)
                                    return false;
                            }
                        }

                        foreach (var foundCommand in NavigationController.Instance.Commands)
                        {
                            if (foundCommand is ShowCommand)
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }


                // Each blocker must be neither shown nor the target of a queued ShowCommand; the
                // loop stops at the first failure.
                foreach (var blocker in node.Blockers)
                {
                    isTransactionComplete &= !NavigationController.Instance.IsViewActive(blocker);
                    isTransactionComplete &= !IsViewPreparingToShow(blocker);

                    if (!isTransactionComplete)
                    {
                        break;
                    }
                }

                return isTransactionComplete;
            };


            if (conditions())
            {
                switch (node.Method)
                {
                    case "Show":
                        // views is passed on as a LinkedList; any other IEnumerable type arrives
                        // as null.
                        return new ShowCommand(view, views as LinkedList<UIView>, completed);
                    case "PushFirst":
                        return new PushFirstCommand(view, views as LinkedList<UIView>, completed);
                    default:
                        // Map methods other than "Show" and "PushFirst" throw here, but only when
                        // the condition holds at creation time. A pending show reaches this switch
                        // again later through NavigationController.Show.
                        throw new ArgumentException("Not expected command method: " + node.Method);
                }
            }


            return new PendingShowCommand(view, completed, conditions);
        }
        
        
        public INavigateCommand GetHideNavigateCommand(string viewMapName, IEnumerable<UIView> views, Action<UIView> completed)
        {
            // Cancelling first drops any PendingShowCommand for this name, so it cannot show the
            // view after the view is hidden.
            CancellationObservable.Cancel(typeof(PendingShowCommand), viewMapName);
            
            UIView view = null;
            // Searches the controller's views rather than the views argument; the first view with
            // a matching MapName wins, and no match yields null.
            foreach (var uiView in NavigationController.Instance.GetViews())
            {
                if (uiView.MapName.Equals(viewMapName))
                {
                    view = uiView;
                    break;
                }
            }

            if(view == null)
                return null;
            return new HideCommand(view, views as LinkedList<UIView>, completed);
        }


        public void AttachNavigationMap(Dictionary<string, NavigationMapNode> map)
        {
            _map = map;
        }

        /// <summary>
        /// True when a queued ShowCommand, or a subclass such as PushFirstCommand, targets
        /// viewName; a PendingShowCommand does not count because it is not a ShowCommand.
        /// </summary>
        public bool IsViewPreparingToShow(string viewName)
        {
            foreach (var foundCommand in NavigationController.Instance.Commands)
            {
                if (foundCommand is ShowCommand && foundCommand.View.MapName.Equals(viewName))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
