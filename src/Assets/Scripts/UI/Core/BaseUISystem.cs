/*
 * Base MonoBehaviour for a screen that attaches its navigation map to the shared
 * NavigationController one frame after it is enabled. Subclasses give the map name through UIMap
 * and extend ActivateUI and DeactivateUI; DeactivateUI runs on disable and does nothing here.
 */
using System.Collections;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Core {
    public abstract class BaseUISystem<TBaseActivity> : MonoBehaviour where TBaseActivity : UIView {
        protected bool _isUILoadedCompletely;

        protected virtual void OnEnable() {
            StartCoroutine(ActivateUIAsync());
        }

        private IEnumerator ActivateUIAsync() {
            // Yielding null moves activation to the next frame instead of running it inside
            // OnEnable.
            yield return null;
            ActivateUI();
        }

        protected TBaseActivity BaseActivity { get; set; }

        protected abstract string UIMap { get; }

        protected virtual void OnDisable() {
            DeactivateUI();
        }

        protected virtual void ActivateUI() {
            // Reset to false here for subclasses to use; nothing in this class sets it back to
            // true.
            _isUILoadedCompletely = false;
            NavigationController.Instance.AttachNavigationMap(UIMap);
        }

        protected virtual void DeactivateUI() {
        }

        protected void DisableAllViewInHierarchy(Transform views) {
            // Hides each view that NavigationController.GetViews returns, using the view's map
            // name.
            foreach (UIView view in NavigationController.Instance.GetViews()) {
                NavigationController.Instance.Hide(view.MapName);
            }
        }

    }
}
