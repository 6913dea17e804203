using System.Collections.Generic;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.Tasks.Implementations
{
    /// <summary>
    /// Holds the view templates of a scene, which the preloader registers with the navigator data.
    /// </summary>
    public class UIViewsHolder : MonoBehaviour
    {
        [SerializeField] private List<UIView> _views = new List<UIView>();

        public List<UIView> Views
        {
            get { return _views; }
        }
    }
}
