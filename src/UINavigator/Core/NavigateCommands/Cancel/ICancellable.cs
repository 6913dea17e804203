namespace UINavigator.Core.NavigateCommands.Cancel
{
    /// <summary>
    /// A command that drops itself when it is cancelled for its key, the view's map name.
    /// </summary>
    internal interface ICancellable
    {
        void Cancel(string key);
    }
}
