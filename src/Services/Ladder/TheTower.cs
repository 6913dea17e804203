/*
 * Holds an immutable snapshot of a ladder: its end time and groups of ranked players, each group
 * with its color preset, sizes and rewards. LadderState counts every player across the groups when
 * it is built. Equality is decided by comparing hash codes, and the hash depends on the end time
 * and the groups array instance.
 */
using System.Collections.Generic;

namespace Services.Ladder
{
    public class LadderState
    {
        public readonly double TimeEndLadder;
        public readonly UsersGroup[] Groups;

        /// <summary>
        /// Sum of Players lengths over all groups; for example, groups of 10, 25 and a null Players
        /// give 35.
        /// </summary>
        public readonly int AllUsersCount;

        public LadderState(double timeToEndTournament, UsersGroup[] groups)
        {
            this.TimeEndLadder = timeToEndTournament;
            this.AllUsersCount = 0;
            foreach (var group in groups)
            {
                // A group with no player array adds nothing to the count rather than throwing.
                if (group.Players != null)
                {
                    this.AllUsersCount += group.Players.Length;
                }
            }
            this.Groups = groups;
        }

        public override bool Equals(object obj)
        {
            var state = obj as LadderState;
            if (state == null)
                return false;

            // Two states count as equal exactly when their hash codes match, so equality follows
            // the rules in GetHashCode below.
            return state.GetHashCode() == this.GetHashCode();
        }

        public override int GetHashCode()
        {
            if (this.Groups == null)
                return 0;

            // An array's default hash code comes from the array instance, not its elements, so two
            // states built from separate arrays with identical contents usually hash differently.
            return this.TimeEndLadder.GetHashCode() ^ this.Groups.GetHashCode();
        }

        private RaitingPlayer GetPlayerById(string id)
        {
            foreach (var group in this.Groups)
            {
                foreach (var player in group.Players)
                {
                    if (player.Id == id)
                        return player;
                }
            }

            // When no player has the id, the result is a default struct whose Id and Name are null
            // and whose Score and Rank are zero.
            return new RaitingPlayer();
        }
    }

    public struct RaitingPlayer
    {
        public readonly string Id;
        public readonly string Name;
        public readonly long Score;
        public readonly int Rank;
        public readonly Dictionary<string, string> Avatars;

        public RaitingPlayer(string id, string name, long score, int rank, Dictionary<string, string> avatars)
        {
            // Assigning a fresh default value first sets every field before the readonly fields
            // are filled.
            this = new RaitingPlayer();
            this.Id = id;
            this.Name = name;
            this.Score = score;
            this.Rank = rank;
            this.Avatars = avatars;
        }
    }

    public struct UsersGroup
    {
        public readonly string GroupColorPreset;
        public readonly int PlayerInGroup;
        public readonly int PercentOfGroup;
        public readonly Services.Rewards.RewardObject Rewards;

        public readonly RaitingPlayer[] Players;

        public UsersGroup(string groupColorPreset, int playerInGroup, int percentOfGroup, Services.Rewards.RewardObject rewards, RaitingPlayer[] players)
        {
            this = new UsersGroup();
            this.GroupColorPreset = groupColorPreset;
            this.PlayerInGroup = playerInGroup;
            this.PercentOfGroup = percentOfGroup;
            this.Rewards = rewards;
            this.Players = players;
        }
    }
}
