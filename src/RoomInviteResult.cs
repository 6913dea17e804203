/*
 * Answers to a room invite: Ok, plain No, or No with a reason.
 */
using Newtonsoft.Json;

public enum RoomInviteResult {
    No = 0,
    Ok = 1,
    NoHighBet = 2,
    NoWillInviteYou = 3,
    NoLater = 4
}
