/*
 * Shows a navigator view by name only when no pending request or visible instance for that name
 * exists. ShowUnique asks TryGetNoDublicateView for a hidden or pooled view and records the
 * request in the static _callList with an expiry frame. It then hands the view to
 * NavigationController with a callback that drops the record. Update prunes expired records, so a
 * request that never completes stops blocking repeats.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Logs;
using Assets.Scripts.UI.Views;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core;
using UINavigator.Core.NavigateCommands;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Helpers
{
    public partial class UINavigationHelper : MonoBehaviour
    {
        public static void ShowUnique<T>(System.Action<UIView> competed = null,
                                         System.Action<UIView> onBeginShow = null, bool sendExceptionIfDuplicate = false,
                                         bool isImmediately = false) where T : UIView
        {
            // The type's class name is used as the view name, so it must match the view's MapName.
            ShowUnique(typeof(T).Name, competed, onBeginShow, sendExceptionIfDuplicate, isImmediately);
        }

        public static void ShowUnique(string viewName, System.Action<UIView> competed = null,
                                      System.Action<UIView> onBeginShow = null, bool sendExceptionIfDuplicate = false,
                                      bool isImmediately = false)
        {
            UIView newView;
            if (TryGetNoDublicateView(viewName, out newView))
            {
                // The record expires 15 frames after this one. For example, a view shown at frame
                // 100 is blocked from repeats through frame 115.
                var info = new ViewInfo(viewName, Time.frameCount + _FRAME_INVALIDE_VALUE);
                var node = _callList.AddLast(info);

                var viewCalled = new System.Action<UIView>(uiView =>
                {
                    // Update may already have removed an expired record, and LinkedList.Remove on
                    // a detached node throws, hence the List check.
                    if (node.List != null)
                        _callList.Remove(node);
                    competed?.Invoke(uiView);
                });

                onBeginShow?.Invoke(newView);
                NavigationController.Instance.Show(newView, viewCalled, isImmediately);
            }
            else if (sendExceptionIfDuplicate)
            {
                RemoteLogger.Instance.LogMessage("UINavigationHelper", "Use duplicate call show view by name: " + viewName);
            }
        }

        /// <summary>
        /// Checks in this order: pending records, then existing views, where a hidden one is reused
        /// and any other state blocks. Next comes a pending ShowCommand for the name, and last a
        /// pool lookup that yields false for an unknown name.
        /// </summary>
        private static bool TryGetNoDublicateView(string viewName, out UIView view)
        {
            view = null;
            
            foreach (var viewInfo in _callList)
            {
                if (viewInfo.Name == viewName)
                    return false;
            }

            var views = NavigationController.Instance.GetViews();
            foreach (var uiView in views)
            {
                if (uiView.MapName == viewName)
                {
                    if (uiView.ViewState == UIView.State.Hidden)
                    {
                        view = uiView;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            bool haveCommand = NavigationController.Instance.IsHaveCommandForView(viewName, out var commandType);
            if (haveCommand && commandType == typeof(ShowCommand))
                return false;

            view = UI.Views.UIPool.UINavigatorData.GetViewByName(viewName);
            return view != null;
        }
    }
}
