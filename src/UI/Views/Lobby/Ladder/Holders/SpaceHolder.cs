/*
 * Scroll row with no behaviour beyond the base view holder.
 */
using Zentenex.Modules.InfiniteScroll;

namespace UI.Views.Lobby.Ladder.Holders
{
    public class SpaceHolder : ViewHolder
    {
    }
}
