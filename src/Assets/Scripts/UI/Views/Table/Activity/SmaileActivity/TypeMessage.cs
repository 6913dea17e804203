/*
 * Kinds of table message; the message system activates and hides components per kind.
 */
namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity
{
    public enum TypeMessage
    {
        Action,
        TextSmilie,
        Message,
        SystemMessage,
        AnimateSmile
    }
}
