/*
 * Relays AnimatorPostAction calls to the IHaveActions component found on a configured parent
 * object. The target is looked up again on each enable, and a call is dropped when there is no
 * target.
 */
using Zentenex.Architecture.Interfaces;
using UnityEngine;

namespace Assets.Zentenex.Helper
{
    public class ActionForward : MonoBehaviour,IHaveActions
    {
        [SerializeField]private GameObject _parent;
        private IHaveActions _target;

        void OnEnable()
        {
            // Without a parent, _target keeps whatever it held before, which is null on the first
            // enable.
            if(_parent!=null)
            _target = (IHaveActions)_parent.GetComponent(typeof(IHaveActions));
        }

        public void AnimatorPostAction(string state)
        {
            // If _parent is this same GameObject, GetComponent can return this component, and the
            // Equals check stops it from calling itself forever.
            if (_target != null && !_target.Equals(this))
            {
                _target.AnimatorPostAction(state);
            }
        }
    }
}
