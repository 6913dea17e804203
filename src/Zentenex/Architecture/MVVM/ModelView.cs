/*
 * Base model-view holding its GameObject and event table; overrides of Init must call the base so
 * that both are set.
 */
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine; using Assets.Scripts.Helpers;

namespace Zentenex.Architecture.MVVM {
    public class ModelView {
        protected GameObject GameObject;
        protected EventsMVVM Events;

        public virtual void Init( GameObject gameObject, EventsMVVM events ) {
            Events = events;
            GameObject = gameObject;
        }
    }
}
