// Stand-in for the game server: friends, invites, chat, leaderboards, chests and collections, profiles and notifications.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private void AddSocialHandlers()
        {
        }

        /// <summary>The account's place among all accounts by chips (1 is the richest).</summary>
        private int LadderRank(ServerAccount account)
        {
            return 1 + _state.Accounts.Values.Count(a => a.Chips > account.Chips);
        }

        private void OnAccountOnline(ServerAccount account)
        {
        }

        private void OnAccountOffline(ServerAccount account)
        {
        }
    }
}
