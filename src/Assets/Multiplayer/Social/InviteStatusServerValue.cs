/*
 * Invite statuses in lower case; each member's ToString gives exactly that lower-case name.
 */
namespace Assets.Multiplayer.Social
{
    public enum InviteStatusServerValue
    {
        ok,
        no,
        bet,
        invite,
        later,
        sent
    }
}
