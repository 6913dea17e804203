/*
 * Three display modes: Only, Multi and Override.
 */
namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity
{
    public enum ShowType
    {
        Only,
        Multi,
        Override
    }
}
