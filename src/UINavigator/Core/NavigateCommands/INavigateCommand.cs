using System;
using System.Collections;
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.NavigateCommands
{
    /// <summary>
    /// A queued navigation step for one view, run by the NavigationController.
    /// </summary>
    public interface INavigateCommand
    {
        UIView View { get; }

        CommandState State { get; }

        /// <summary>
        /// The command's concrete type.
        /// </summary>
        Type Type { get; }

        IEnumerator Execute();
    }
}
