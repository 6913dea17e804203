namespace UINavigator.Core.UIViewComponents
{
    /// <summary>
    /// What a UIViewAnimator is doing; Default is the state after AnimatorReset.
    /// </summary>
    public enum AnimatorState
    {
        Default,
        Showing,
        Shown,
        Hiding,
        Hidden,
        Paused
    }
}
