using System;
using System.Globalization;
using System.Text;
using Assets.Converters;

namespace Assets.Multiplayer.Social
{
    public static class SocialTools
    {
        /// <summary>
        /// A server time (Unix, ms) in local time: "HH:mm" for today, "dd.MM HH:mm" for another day
        /// of this year and "dd.MM.yyyy HH:mm" otherwise. The builder is cleared and reused.
        /// </summary>
        public static string GetTimeString(long time, StringBuilder builder)
        {
            DateTime date = DateConverter.FromUnixTimeMilliseconds(time).ToLocalTime();
            DateTime now = DateTime.Now;
            builder.Length = 0;
            if (date.Date != now.Date)
            {
                builder.Append(date.ToString(date.Year == now.Year ? "dd.MM " : "dd.MM.yyyy ", CultureInfo.InvariantCulture));
            }

            builder.Append(date.ToString("HH:mm", CultureInfo.InvariantCulture));
            return builder.ToString();
        }

        /// <summary>
        /// Only an accepted invite counts as accepted; every kind of refusal is a decline.
        /// </summary>
        public static InviteToTableStatus RoomInviteResultToInviteStatus(RoomInviteResult result)
        {
            return result == RoomInviteResult.Ok ? InviteToTableStatus.Accepted : InviteToTableStatus.Declined;
        }

        /// <summary>
        /// "sent" is still waiting for an answer, "ok" is accepted and the other answers ("no",
        /// "bet", "invite", "later") are refusals.
        /// </summary>
        public static InviteToTableStatus RoomInviteStatusServerFormatToClient(InviteStatusServerValue status)
        {
            switch (status)
            {
                case InviteStatusServerValue.sent:
                    return InviteToTableStatus.Sent;
                case InviteStatusServerValue.ok:
                    return InviteToTableStatus.Accepted;
                default:
                    return InviteToTableStatus.Declined;
            }
        }
    }
}
