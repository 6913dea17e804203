/*
 * Linear lookups over a player list that return the first player with a given room index or id, or
 * null when none matches.
 */
using System.Collections.Generic;
using model;

namespace Extensions
{
    public static class PlayersExtensions
    {
        public static Player GetFirstPlayerByRoomIndex(this List<Player> players, int index)
        {
            for (var i = 0; i < players.Count; i++)
            {
                var player = players[i];
                if (player.RoomIndex == index)
                {
                    return player;
                }
            }

            return null;
        }

        public static Player GetFirstPlayerById(this List<Player> players, string id)
        {
            for (var i = 0; i < players.Count; i++)
            {
                var player = players[i];
                // Each player must have a non-null Id, as Equals is called on it; a null id
                // argument matches nothing and gives null.
                if (player.Id.Equals(id))
                {
                    return player;
                }
            }

            return null;
        }
    }
}
