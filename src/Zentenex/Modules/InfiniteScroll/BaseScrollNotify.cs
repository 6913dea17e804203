namespace Zentenex.Modules.InfiniteScroll
{
    /// <summary>
    /// Commands a scroll adapter understands: Notify takes the Redraw ones, NotifyByElement the
    /// element ones.
    /// </summary>
    public enum BaseScrollNotify
    {
        /// <summary>Reloads the visible rows.</summary>
        Redraw,
        /// <summary>Returns every row to the pool and reloads from the start.</summary>
        RedrawAndClear,
        /// <summary>Rebinds the row at the position.</summary>
        ChangeElement,
        AddElement,
        RemoveElement
    }
}
