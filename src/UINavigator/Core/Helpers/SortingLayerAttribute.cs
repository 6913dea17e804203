/*
 * Marker attribute with no members; LayerRegistrar tags its sorting-layer ID field with it.
 */
using UnityEngine;

namespace UINavigator.Core.Helpers
{
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
