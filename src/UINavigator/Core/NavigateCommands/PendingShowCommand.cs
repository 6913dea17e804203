/*
 * Holds back a show until its condition delegate returns true, and is retested each time the
 * controller dequeues it. When the condition fails, it marks itself ReExecute, which makes the
 * controller move it to the end of the queue. When the condition passes, it hands the view to
 * NavigationController.Show as an immediate show. It registers with CancellationObservable on
 * creation so that a hide for the same MapName can cancel it.
 */
using System;
using System.Collections;
using UINavigator.Core.NavigateCommands.Cancel;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    public sealed class PendingShowCommand : NavigateCommandBase, ICancellable
    {
        private readonly Func<bool> _executeCondition;


        public PendingShowCommand(UIView view, Action<UIView> completed, Func<bool> executeCondition) :
            base(view, completed)
        {
            _executeCondition = executeCondition;
            CancellationObservable.Add(this);
        }

        public override IEnumerator Execute()
        {
            // A cancelled command ends without doing any work; the controller then removes it
            // because its state is not ReExecute.
            if (State == CommandState.Cancelled)
                yield break;
                
            State = CommandState.Started;
            if (!_executeCondition())
            {
                State = CommandState.ReExecute;
                yield break;
            }
            
            // Immediate mode puts a new PrepareCommand at the front of the queue, so the real show
            // runs next. The callback is handed on to that show and then cleared here.
            NavigationController.Instance.Show(View, _onCompleted, true);
            _onCompleted = null;
            CancellationObservable.Remove(this);
            State = CommandState.Finished;
        }

        public override IEnumerator Unexecute()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// key is a MapName; commands for other views ignore it. Cancelling also starts the view's
        /// Remove coroutine.
        /// </summary>
        public void Cancel(string key)
        {
            if (View.MapName.Equals(key))
            {
                CancellationObservable.Remove(this);
                StartCoroutine(View.Remove());
                State = CommandState.Cancelled;
            }
        }
    }
}
