/*
 * Static, process-wide registry of UILayer objects keyed by name, filled by registrars and queried
 * by navigation commands. IsChanging reports whether any registered layer is mid-transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UINavigator.Core
{
    public static class LayersController
    {
        private static readonly Dictionary<string, UILayer> _layers = new Dictionary<string, UILayer>();

        public static bool IsChanging
        {
            get
            {
                foreach (var layer in _layers.Values)
                {
                    if (layer.IsChanging)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static int CountLayers => _layers.Count;

        public static bool IsLayerChanging(string layerName)
        {
            if (!_layers.ContainsKey(layerName))
            {
                // Unknown names throw here, whereas GetLayer returns null for them.
                throw new ArgumentException($"{layerName} not found");
            }

            return _layers[layerName].IsChanging;
        }

        public static UILayer Subscribe(string layerName, Transform layer, int sortingLayer, bool canRaycast)
        {
            // Registering an existing name replaces the earlier layer rather than failing.
            return _layers[layerName] = new UILayer(layer, layerName, sortingLayer, canRaycast);
        }

        public static void Unsubscribe(string layerName)
        {
            if (_layers.ContainsKey(layerName))
            {
                _layers.Remove(layerName);
            }
        }

        public static UILayer GetLayer(string layerName)
        {
            return _layers.ContainsKey(layerName) ? _layers[layerName] : null;
        }

        public static IEnumerable<UILayer> GetAllLayers()
        {
            // Returns the live value collection, so it reflects later Subscribe and Unsubscribe
            // calls and must not be enumerated while those run.
            return _layers.Values;
        }
    }
}
