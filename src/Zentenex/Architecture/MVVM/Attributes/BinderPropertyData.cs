using System.Reflection;
using UnityEngine;

namespace Zentenex.Architecture.MVVM.Attributes
{
    /// <summary>
    /// A bound view property: the control and its property that receive the value, and the model
    /// property it is copied from, if any. Reciver is null when the control was not found.
    /// </summary>
    public class BinderPropertyData
    {
        public bool isRequired;
        public PropertyInfo SenderProperty;
        public Component Reciver;
        public PropertyInfo ReciverProperty;
        public PropertyInfo ModelViewBindProperty;
    }
}
