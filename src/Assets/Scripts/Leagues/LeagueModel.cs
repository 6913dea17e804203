/*
 * Holds one league's name, icon, bet and rating list, with NullValue standing for no league.
 * CallUpdateRaiting requests the day rating keyed by the bet; OnUpdateRaiting replaces the list
 * and the player's rank and raises UpdateRatingEvent.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;

namespace Assets.Scripts.Leagues
{
	public class LeagueModel
	{
		public struct User
		{
			public readonly string Id;
			public readonly string Name;
			public readonly string UrlAvatar;
			public readonly int Rank;
			public readonly string Score;

			public User ( string id, string name, string urlAvatar, int rank, string score )
			{
				Id = id;
				Name = name;
				UrlAvatar = urlAvatar;
				Score = score;
				Rank = rank;
			}
		}
		string _localizeName;
		readonly bool _isInit;
		readonly string _iconId;

		public event Action UpdateRatingEvent;

		public List<User> Raiting { get; private set; }
		public string Name { get; private set; }
		/// <summary>
		/// Translates the upper-cased name on first read and caches it.
		/// </summary>
		public string LocalizeName { get { return _localizeName ?? (_localizeName = Services.Resources.ResourcesService.Translate ( Name.ToUpper () )); } }
		public string IconId { get { return _iconId; } }
		public int Bet { get; private set; }

		static readonly LeagueModel _null = new LeagueModel ();
		
		public LeagueModel ()
		{
		}
		public LeagueModel (string name, string icon, int bet)
		{
			Name = name;
			_iconId = icon;
			Bet = bet;
			_isInit = true;
		}

		/// <summary>
		/// Only the parameterless constructor leaves this true, as NullValue does.
		/// </summary>
		public bool isNull { get { return !_isInit; } }
		public static LeagueModel NullValue { get { return _null; } }

		public int MyRank { get; private set; }

		public override bool Equals ( object obj )
		{
			// Equality follows the name's hash, so leagues with the same name are equal, and all
			// unnamed ones, including NullValue, hash to 0 and equal each other.
			return obj != null && obj.GetHashCode ().Equals ( GetHashCode () ) && obj is LeagueModel;
		}

		public override int GetHashCode ()
		{
			return Name == null ? 0 : Name.GetHashCode ();
		}
		public static bool operator == ( LeagueModel a, LeagueModel b )
		{
			if ( ReferenceEquals ( a, b ) )
			{
				return true;
			}

			// ReferenceEquals covers both-null; a null left side with a non-null right is false.
			return (object) a != null && a.Equals ( b );
		}

		public static bool operator != ( LeagueModel a, LeagueModel b )
		{
			return !( a == b );
		}

		public void CallUpdateRaiting ()
		{
			MultiplayerController.Instance.GetDayRaiting ( Bet.ToString () );
		}

		public void OnUpdateRaiting(User[] raiting, int rank)
		{
			if (Raiting == null)
				Raiting = new List<User>();

			Raiting.Clear();
			Raiting.AddRange(raiting);
			MyRank = rank;

			if (UpdateRatingEvent != null)
				UpdateRatingEvent();
		}
	}
}
