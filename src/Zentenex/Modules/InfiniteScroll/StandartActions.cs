namespace Zentenex.Modules.InfiniteScroll
{
    /// <summary>
    /// Action codes that every view holder raises by itself.
    /// </summary>
    public enum StandartActions
    {
        /// <summary>The holder was clicked.</summary>
        Click
    }
}
