/*
 * An empty ViewHolder subclass that adds nothing to its base.
 */
using Zentenex.Modules.InfiniteScroll;

namespace Assets.Scripts.Leagues
{
	public class RaitingViewHolder : ViewHolder
	{
	}
}
