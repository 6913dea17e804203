/*
 * Gives layer controllers a typed component field, filled from the same GameObject on Awake unless
 * it is already serialized.
 */
using UnityEngine;

namespace SelsaVel.Helper.UI.CanvasLayerController
{
    public abstract class BaseLayerController<T> : BaseLayerController where T : Component
    {
        [SerializeField][HideInInspector] protected T _current;
        
        #region Unity lifecycle
        protected virtual void Awake(){
            if(_current == null){
                _current = GetComponent<T>();
            }
        }
        #endregion
    }
}
