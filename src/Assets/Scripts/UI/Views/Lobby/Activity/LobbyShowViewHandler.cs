/*
 * Static entry points that open lobby screens. The shop opens through ShowUnique and passes the
 * shown view, as a ShopActivity, to an optional callback. The friends screen opens only when the
 * VkSocialPlatform local user is authenticated; otherwise a dialog shows a translated message with
 * no spinner. The referral dialog opens without a background sprite and with a set mask alpha. It
 * takes its width from the content's LayoutElement when that gives a positive preferred width.
 */
using System;
using Assets.Scripts.Helpers;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Lobby.FriendList;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Lobby.Referal;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.VkApiForMobile.Scripts;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Views.UIPool;

namespace Assets.Scripts.UI.Views.Lobby.Activity
{
	class LobbyShowViewHandler
	{
		public static void ShowShopActivity(Action<ShopActivity> onShowComplete = null)
		{
			UINavigationHelper.ShowUnique<ShopActivity>(delegate (UIView view)
			{
				// The cast assumes ShowUnique passes back the view it showed, which is a
				// ShopActivity.
				ShopActivity shopActivity = (ShopActivity)view;
				onShowComplete?.Invoke(shopActivity);
			});
		}

		public static void ShowFriendsActivity()
		{
            // The platform must already be registered under this name, since its localUser is read
            // directly.
            VkSocialPlatform socialPlatform = SocialManager.UnsafeGetPlatform<VkSocialPlatform>("VkSocialPlatform");
            if (!socialPlatform.localUser.authenticated)
            {
                ShowViewHandler.ShowContentDialog<CommonMessageView>("VkFriendsErrorDialog", "VK_FRIENDS_ERROR_DIALOG_TITLE", delegate (ContentDialog contentDialog, GameObject go)
                {
                    go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
                    {
                        {
                            "Text",
                            ResourcesService.Translate("VK_FRIENDS_ERROR_DIALOG_MESSAGE")
                        },
                        {
                            "ShowSpinner",
                            false
                        }
                    });
                });
            }
            else
            {
                FriendsActivity friendsActivity = UINavigatorData.GetViewByType<FriendsActivity>();
                NavigationController.Instance.Show(friendsActivity);
            }
        }

		public static void ShowReferralDialog()
		{
			ShowViewHandler.ShowContentDialog<ReferralView>("ReferralDialog", "REFERRAL_REWARD_DIALOG_TITLE", delegate (ContentDialog contentDialog, GameObject go)
			{
				contentDialog.BackgroundSprite = null;
				// 200 out of 255 gives an alpha of about 0.78.
				contentDialog.MaskAlpfa = 200f / 255f;
				LayoutElement layoutElement = go.GetComponent<LayoutElement>();
				bool hasPreferredWidth = layoutElement != null && layoutElement.preferredWidth > 0f;
				if (hasPreferredWidth)
				{
					contentDialog.SetWidht(layoutElement.preferredWidth);
				}
			});
		}
	}
}
