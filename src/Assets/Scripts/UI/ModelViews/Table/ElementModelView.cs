/*
 * Base for table model views. It keeps a reference to a model Element, which is set through the
 * overridable Init.
 */
using model;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ModelViews.Table
{
    public abstract class ElementModelView : ModelView
    {
        public Element ElementObject { get; private set; }

        public virtual void Init(Element element)
        {
            ElementObject = element;
        }
    }
}
