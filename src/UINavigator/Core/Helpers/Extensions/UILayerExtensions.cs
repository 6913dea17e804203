/*
 * Extension checks on the name of a UIView's parent layer.
 */
using UINavigator.Core.UIViewComponents;

namespace UINavigator.Core.Helpers.Extensions
{
    public static class UILayerExtensions
    {
        public static bool IsLayerNullOrName(this UIView view, string layerName)
        {
            // A view with no parent layer also passes this check; IsLayerName, by contrast, needs
            // ParentLayer to be set.
            return view.ParentLayer == null || view.ParentLayer.LayerName == layerName;
        }

        public static bool IsLayerName(this UIView view, string layerName)
        {
            return view.ParentLayer.LayerName == layerName;
        }
    }
}
