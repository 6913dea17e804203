namespace UINavigator.Core.UIViewComponents
{
    /// <summary>
    /// Unique views are full windows, one shown at a time and parked in the pool when replaced;
    /// Template views are dialogs stacked above them and removed when closed.
    /// </summary>
    public enum UIViewType
    {
        Unique,
        Template
    }
}
