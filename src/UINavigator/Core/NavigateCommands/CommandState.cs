namespace UINavigator.Core.NavigateCommands
{
    /// <summary>
    /// Life of a navigation command. A new command is Initialized, so the controller runs it; a
    /// ReExecute command goes to the back of the queue and runs again; a Cancelled one is dropped.
    /// </summary>
    public enum CommandState
    {
        Initialized,
        Started,
        Finished,
        ReExecute,
        Cancelled
    }
}
