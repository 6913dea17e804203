/*
 * Shows and hides the loading view. TryShow shows it only when the UI pool finds one, and
 * HideLoading hides it by the map name LoadingActivity.
 */
using Assets.Scripts.UI.Views.Shared;
using UINavigator.Core;

namespace Assets.Scripts.Services
{
	class LoadingActivity : BaseUIView
	{
		public static void TryShow()
		{
			LoadingActivity loadingActivity = Assets.Scripts.UI.Views.UIPool.UINavigatorData.GetViewByType<LoadingActivity>();
			if (loadingActivity != null)
			{
				NavigationController.Instance.Show(loadingActivity);
			}
		}

		public static void HideLoading()
		{
			NavigationController.Instance.Hide("LoadingActivity");
		}
	}
}
