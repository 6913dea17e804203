/*
 * Holds one player's social profile. Identity, name, VIP flag, league, avatars and selected items
 * are fixed at construction, while time, message count and the online and in-game flags stay
 * writable for later updates.
 */
using System.Collections.Generic;

namespace Assets.Multiplayer.Social
{
	public class SocialPlayerInfo
	{
		public SocialPlayerInfo(string playerId,
								long time,
		                        int messagesCount,
		                        bool isOnline,
		                        bool isInGame,
		                        bool isVip,
		                        string name,
								Dictionary<string,string> avatars,
								Dictionary<string, string> selectedItems,
		                        string league)
		{
			PlayerId = playerId;
			Time = time;
			MessagesCount = messagesCount;
			IsInGame = isInGame;
			IsOnline = isOnline;
			IsVip = isVip;
			Name = name;
			Avatars = avatars;
			SelectedItems = selectedItems;
			League = league;
		}

		/// <summary>
		/// Copies both dictionaries into new instances, so later changes to the copy's avatars or
		/// selected items do not reach the source. A null dictionary in the source makes the
		/// Dictionary constructor throw ArgumentNullException.
		/// </summary>
		public SocialPlayerInfo(SocialPlayerInfo socialPlayerInfo)
		{
			PlayerId = socialPlayerInfo.PlayerId;
			Time = socialPlayerInfo.Time;
			MessagesCount = socialPlayerInfo.MessagesCount;
			IsInGame = socialPlayerInfo.IsInGame;
			IsOnline = socialPlayerInfo.IsOnline;
			IsVip = socialPlayerInfo.IsVip;
			Name = socialPlayerInfo.Name;
			Avatars = new Dictionary<string, string>(socialPlayerInfo.Avatars);
			SelectedItems = new Dictionary<string, string>(socialPlayerInfo.SelectedItems);
			League = socialPlayerInfo.League;
		}

		public string PlayerId { get; private set; }

		public long Time { get; set; }
		
		public int MessagesCount { get; set; }
		
		public bool IsOnline { get; set; }
		
		public bool IsInGame { get; set; }

		public bool IsVip { get; private set; }
		
		public string Name { get; private set; }
		
		public Dictionary<string, string> Avatars { get; private set; }

		public Dictionary<string, string> SelectedItems { get; private set; }

		public string League { get; private set; }
	}
}
