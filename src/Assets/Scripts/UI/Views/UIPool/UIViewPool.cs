using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;

namespace Assets.Scripts.UI.Views.UIPool
{
    /// <summary>
    /// A set of view templates, as a pool constructor builds it or merges it into another.
    /// </summary>
    public class UIViewPool
    {
        public List<UIView> Views { get; } = new List<UIView>();
    }
}
