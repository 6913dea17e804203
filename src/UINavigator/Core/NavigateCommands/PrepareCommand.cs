/*
 * Runs one deferred action as a queued command and finishes within its first step. The controller
 * uses it so that a show or hide command is built from the state at the moment the queue reaches
 * it, not from the state when Show or Hide was called. View is never set here, so it stays null.
 */
using System;
using System.Collections;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    internal class PrepareCommand : INavigateCommand
    {
        private readonly Action _prepareAction;
        
        public PrepareCommand(Action prepareAction)
        {
            _prepareAction = prepareAction;
            State = CommandState.Initialized;
        }

        public CommandState State { get; private set; }
        public UIView View { get; private set; }
        public virtual Type Type => typeof(PrepareCommand);

        public IEnumerator Execute()
        {
            State = CommandState.Started;
            _prepareAction?.Invoke();
            State = CommandState.Finished;
            yield break;
        }

        public IEnumerator Unexecute()
        {
            throw new NotImplementedException();
        }
    }
}
