/*
 * Parses the answer to a room invite into a player id, a room id and a RoomInviteResult. The
 * "result" text is matched case by case to an enum value. Text that matches no case is reported
 * through the remote logger and the Unity console, and the result keeps its default.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.Logs;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteResultEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteResultEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();

            // No is the fallback value: it holds when "result" is missing and when the text is
            // unknown, so callers cannot tell a refusal from a parse failure.
            Result = RoomInviteResult.No;
            if (data.ContainsKey("result"))
            {
                switch (data["result"].ToString())
                {
                    case "ok":
                        Result = RoomInviteResult.Ok;
                        break;
                    case "no":
                        Result = RoomInviteResult.No;
                        break;
                    case "bet":
                        Result = RoomInviteResult.NoHighBet;
                        break;
                    case "invite":
                        Result = RoomInviteResult.NoWillInviteYou;
                        break;
                    case "later":
                        Result = RoomInviteResult.NoLater;
                        break;
                    default:
                        // Any other text lands here, including "OK", because the switch compares
                        // strings case-sensitively; the logging runs inside a callback given to
                        // InstanceBase<RemoteLogger>.Execute, and Result keeps No.
                        InstanceBase<RemoteLogger>.Execute(() =>
                        {
                            InstanceBase<RemoteLogger>.Instance.LogMessage("RoomInviteResult_parse_error", "Can't find proper enum value for room invite result", null);
                            Debug.LogError("Can't find proper enum value for room invite result");
                        });
                        break;
                }
            }
        }

        public string PlayerId { get; private set; }
        public string RoomId { get; private set; }
        public RoomInviteResult Result { get; private set; }
    }
}
