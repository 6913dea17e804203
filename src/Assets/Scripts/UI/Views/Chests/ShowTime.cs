namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// The window (Unix time, ms) in which an offer is shown. The empty window (0, 0) means the
    /// offer sets no window of its own.
    /// </summary>
    public class ShowTime
    {
        public ShowTime() : this(0, 0)
        {
        }

        public ShowTime(long start, long end)
        {
            Start = start;
            End = end;
        }

        public long Start { get; private set; }
        public long End { get; private set; }
    }
}
