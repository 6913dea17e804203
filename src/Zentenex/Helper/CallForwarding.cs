/*
 * Forwards a named method call to a configured target GameObject through SendMessage, and does
 * nothing when no target is set.
 */
using UnityEngine;

namespace Zentenex.Helper
{
    public class CallForwarding : MonoBehaviour
    {
        [SerializeField] private GameObject _target;

        public void Call(string nameMethod)
        {
            if (_target != null)
            {
                // With default options, SendMessage logs an error when no component on the target
                // has the method.
                _target.SendMessage(nameMethod);
            }
        }

    }

}
