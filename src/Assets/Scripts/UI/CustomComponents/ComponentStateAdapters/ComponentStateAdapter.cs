/*
 * Abstract base for one named state that MultiComponentState looks up by Id and applies.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public abstract class ComponentStateAdapter : MonoBehaviour {
        [SerializeField]
        protected string _id;
        public string Id { get { return _id; } }

        public abstract void Apply();
    }
}
