/*
 * Shows the lobby collections screen as an infinite scroll list of every collection except the one
 * keyed "baseCollection". LoadData builds the filtered list, creates the CollectionsAdapter on the
 * first load or refreshes it on later loads, asks the server for the profile's collection info and
 * subscribes to its reply. Each reply rebuilds the list, reloads the scroll and jumps to the
 * active collection. Remove drops the subscription before base removal and hides the scroll
 * afterwards. _tmpCollections is only scratch space and is cleared after each hand-off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using Assets.Multiplayer;
using Assets.Scripts.UI.Views.Shared;
using Collections;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    public class CollectionsActivity : BaseUIView
    {
        [SerializeField]
        private InfiniteScrollRect _scroll;
        private CollectionsAdapter _adapter;
        private readonly List<Collection> _tmpCollections = new List<Collection>();

        public void OnCloseButtonClicked()
        {
            Close();
        }

        /// <summary>
        /// Runs when profile collection info arrives. The rebuild is deferred to the next frame, so
        /// it can land after the view has closed or been destroyed.
        /// </summary>
        private void OnProfileCollectionsInfoUpdated(EventArgs obj)
        {
            Dispatcher.DeferredInvoke(Dispatcher.TypeDeferredInvoke.NextFrame, () =>
            {
                // Unity reports a destroyed object as equal to null, so this stops the deferred
                // work from touching a view that is already gone.
                if (Equals(null) || _adapter == null || _scroll == null)
                    return;

                foreach (var c in ItemsCollectionsManager.Instance.Collections)
                {
                    if (c.Key.Equals("baseCollection"))
                        continue;

                    _tmpCollections.Add(c);
                }

                _adapter.UpdateData(_tmpCollections);
                _scroll.Reload();
                // Scrolls only after Reload, because the jump target is read from the reloaded
                // content positions.
                _adapter.ToActiveCollection();
                _tmpCollections.Clear();
            });
        }

        protected override IEnumerator LoadData()
        {
            if (_scroll != null)
            {
                _scroll.Normalize = 0;
            }

            // Without initialized collections nothing is requested or shown and the scroll stays
            // in its current state; only an error is logged.
            if (ItemsCollectionsManager.IsInitialized)
            {
                MultiplayerController.Instance.GetProfileCollectionsInfo();
                MultiplayerModel.Instance.AddCallback("GetProfileCollectionsInfo", OnProfileCollectionsInfoUpdated, false);
                foreach (var c in ItemsCollectionsManager.Instance.Collections)
                {
                    if (c.Key.Equals("baseCollection"))
                        continue;

                    _tmpCollections.Add(c);
                }

                if (_adapter == null)
                {
                    // The adapter is created only on the first load and reused afterwards; the tip
                    // text is translated once and kept for every title row.
                    _adapter = new CollectionsAdapter(_scroll, ResourcesSystem.GetPrefab, _tmpCollections,
                        ResourcesService.Translate("COLLECTIONS_ACTIVITY_TIP_TEXT"));
                    _scroll.SetAdapter(_adapter);
                }
                else
                {
                    _adapter.UpdateData(_tmpCollections);
                    // Reusing the adapter needs an explicit redraw, because UpdateData only
                    // rebuilds the link and size tables.
                    _adapter.Notify(BaseScrollNotify.Redraw, typeof(BaseScrollNotify));
                }

                _tmpCollections.Clear();

                _scroll.SetActive(true);
            }
            else
                SyrinoLogger.LogError("CollectionsActivity:: ItemsCollectionsManager.IsInitialized false");

            yield return null;
        }

        /// <summary>
        /// Unsubscribing first stops a late server reply from rebuilding a view that is being
        /// removed.
        /// </summary>
        public override IEnumerator Remove()
        {
            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback("GetProfileCollectionsInfo", OnProfileCollectionsInfoUpdated);
            }

            yield return base.Remove();

            _scroll.SetActive(false);
        }
    }
}
