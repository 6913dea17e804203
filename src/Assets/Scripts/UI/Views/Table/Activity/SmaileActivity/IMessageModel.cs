/*
 * Named message definition tagged with its TypeMessage.
 */
namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity
{
    public interface IMessageModel
    {
        string Name { get; }
        TypeMessage Type { get; }
    }
}
