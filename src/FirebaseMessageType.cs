/// <summary>
/// Push message kind names in lower camel case, spelled differently from the similarly named
/// MessageType values.
/// </summary>
public static class FirebaseMessageType 
{
	// don't touch
    public const string ChatMessage = "chatMessage";
	public const string Invite = "invite"; 
	public const string Offer = "offer";
	public const string RoomInvite = "roomInvite";
	public const string InviteAccepted = "inviteAccepted";
	public const string RoomInviteExpired = "roomInviteExpired";
}
