/*
 * Common base letting callers show or hide a component's children.
 */
using UnityEngine;

namespace Assets.Scripts.Adapters.RenderChildrens
{
    public abstract class BaseRenderChildrens : MonoBehaviour
    {
        public abstract bool Visable {
            get;
            set;
        }
    }
}
