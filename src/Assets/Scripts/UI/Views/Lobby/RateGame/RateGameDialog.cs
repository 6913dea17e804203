/*
 * A rating prompt that records in the client save that it was shown, then either opens the store
 * page for a review or just closes.
 */
using System;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using TMPro;

using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.RateGame
{
    public class RateGameDialog : BaseUIView
    {
        public const string RateDialogShow = "RateDialogShow";

        private TextMeshProUGUI text;

        public void Start()
        {
            // Sets the RateDialogShow flag to 1 as soon as the prompt starts, so the flag is set
            // whichever button is pressed.
            InstanceBase<ClientOnlySaver>.Execute(() =>
            {
                InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt(RateDialogShow, 1);
            });
        }

        public void OnLikeButtonClicked()
        {
            // If opening the store-app link throws, the web store page is opened instead, and the
            // dialog closes either way.
            try
            {
                Application.OpenURL("market://details?id=APP_PACKAGE_ID");
            }
            catch (Exception)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
            }
            
           
            Close();
            
            
           
        }

        /// <summary>
        /// Compares segment by segment, and the first segment that differs decides the result; a
        /// segment that fails to parse counts as 0. Example: "12","4" against 12,3 returns true at
        /// the second segment. "12" against 12,0 returns false, because every shared segment
        /// matches and versions has fewer segments.
        /// </summary>
        private bool ValidateVersion(string[] versions, int[] targets)
        {
            for (int i = 0; i < Math.Min(versions.Length, targets.Length); i++)
            {
                int version;
                int target = targets[i];
                int.TryParse(versions[i], out version);
                if (version > target)
                {
                    return true;
                }
                if (version < target)
                {
                    return false;
                }
            }

            return versions.Length >= targets.Length;
        }

        private void IosOldOpenUrl()
        {
            Application.OpenURL("itms://itunes.apple.com/us/app/apple-store/idAPP_STORE_ID?mt=8ls=1&action=write-review");
        }

        public void OnDislikeButtonClicked()
        {
            Close();
        }
    }
}
