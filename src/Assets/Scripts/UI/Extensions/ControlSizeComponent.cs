/*
 * Abstract base that exposes a RectTransform and lets callers subscribe and unsubscribe actions
 * for size changes.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Extensions
{
    public abstract class ControlSizeComponent : MonoBehaviour
    {
        public RectTransform RectTransform { get; protected set; }

        public abstract void OnSizeChangeAdd(Action action);
        
        public abstract void OnSizeChangeRemove(Action action);
    }
}
