/*
 * Shows or hides an object by enabling or disabling every Renderer under it, including its own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Adapters.RenderChildrens
{
    public class Render3DChildren : BaseRenderChildrens
    {
        #region Variables

        private readonly List<Renderer> _renderers = new List<Renderer>();
        private bool _visable = true;

        #endregion

        #region Unity methods

        private void Start()
        {
            GetComponentsInChildren(_renderers);
            // Starts as visible only if at least one renderer exists and all are enabled; with no
            // renderers it starts hidden.
            _visable = _renderers.Count > 0 && _renderers.All(element => element.enabled);
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Индикатор видимости отображаемых объектов
        /// </summary>
        public override bool Visable
        {
            get { return _visable; }
            set
            {
                // Setting the current value returns before any renderers are touched.
                if (value == _visable) return;
                _visable = value;
                
                // Renderers are collected again on each change, so renderers added after Start are
                // switched too.
                GetComponentsInChildren(_renderers);
                foreach (var element in _renderers)
                {
                    element.enabled = value;
                }
            }
        }

        #endregion
    }
}
