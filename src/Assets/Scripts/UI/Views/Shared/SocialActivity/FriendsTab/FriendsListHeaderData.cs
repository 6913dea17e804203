/*
 * Pairs a block's header title with the friends listed under it; the constructor sets both once,
 * and Data holds the passed list itself.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Social;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab
{
	public class FriendsListHeaderData
	{
		public string Title { get; private set; }

		public List<SocialPlayerInfo> Data { get; private set; }

		public FriendsListHeaderData(string title, List<SocialPlayerInfo> data)
		{
			Title = title;
			Data = data;
		}
	}
}
