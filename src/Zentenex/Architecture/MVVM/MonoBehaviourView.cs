/*
 * Base view component with no bind data and no events by default, exposed to pools through
 * IPoolObject.
 */
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using UnityEngine; using Assets.Scripts.Helpers;

namespace Zentenex.Architecture.MVVM {
    /// <summary>
    /// Требуется, что бы хелпер мог определить каким вью управлять. 
    /// </summary>
    public class MonoBehaviourView : MonoBehaviour, IPoolObject {
        [HideInInspector]
        public EventsMVVM Events;
        /// <summary>
        /// Subclasses override these to describe their bindings and event keys; the base returns
        /// empty arrays, not null.
        /// </summary>
        public virtual BindAtributeInfo[] GetBindData() {
            return new BindAtributeInfo[0];
        }

        public virtual int[] GetEvents() {
            return new int[0];
        }

        /// <summary>
        /// Always reports not null to pools; the gameObject and transform below forward to the
        /// component's own members.
        /// </summary>
        bool IPoolObject.isNull {
            get
            {
                return false;
            }
        }

        GameObject IPoolObject.gameObject {
            get
            {
                return gameObject;
            }
        }

        Transform IPoolObject.transform {
            get
            {
                return transform;
            }
        }
    }
}
