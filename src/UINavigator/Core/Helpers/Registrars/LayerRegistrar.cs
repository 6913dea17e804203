/*
 * Registers this transform as a named UI layer with LayersController while the component is
 * enabled. The name is either the custom string or the name of the chosen sorting layer.
 */
using UnityEngine;

namespace UINavigator.Core.Helpers.Registrars
{
    public class LayerRegistrar : MonoBehaviour
    {
        [SerializeField]
        private bool _customNameLayer;

        [SerializeField]
        private string _name;

        [SerializeField, SortingLayer]
        private int _sortingLayer;

        [SerializeField]
        private bool _canRaycast = true;

        [System.NonSerialized]
        private UILayer _layer;

        public string Name
        {
            // With _customNameLayer off, the name comes from the sorting layer ID through
            // SortingLayer.IDToName.
            get { return _customNameLayer ? _name : UnityEngine.SortingLayer.IDToName(_sortingLayer); }
        }

        public int SortingLayer
        {
            get { return _sortingLayer; }
        }

        private void OnEnable()
        {
            _layer = LayersController.Subscribe(Name, transform, _sortingLayer, _canRaycast);
        }

        private void OnDisable()
        {
            string layerName = Name;
            
            UILayer layer = LayersController.GetLayer(layerName);
            // The entry is removed only if it still points at this transform, so a same-named
            // layer that another registrar registered later is left in place.
            if (layer != null && layer.Content == transform)
            {
                LayersController.Unsubscribe(layerName);
            }

            _layer = null;
        }
    }
}
