/*
 * Dialog that shows a completed collection's title and reward items, looked up by CollectionId in
 * the collections manager's info table. Loading defers the lookup through
 * InstanceBase<ItemsCollectionsManager>.Execute, fills the translated title and the reward row,
 * and closes the dialog when the id is absent. The collect button only closes the dialog.
 */
using System.Collections;
using Assets.Scripts.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Collections;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UI.Views.Lobby;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Dialogs
{
    public sealed class CollectionCompletedDialog: BlankDialog
    {
        [SerializeField]
        private TextMeshProUGUI _title;

        [SerializeField]
        private global::UI.Views.Lobby.Collections.Holders.BonusCollectionRowHolder _reward;

        /// <summary>
        /// Must be set before LoadData runs, as it is the key into CollectionsInfo.
        /// </summary>
        public string CollectionId
        {
            get; 
            set;
        }

        protected override IEnumerator LoadData()
        {
            InstanceBase<ItemsCollectionsManager>.Execute(()=> 
            {
                var collectionsInfo = InstanceBase<ItemsCollectionsManager>.Instance.CollectionsInfo;
                if (!collectionsInfo.ContainsKey(CollectionId))
                {
                    string msg = $"{nameof(CollectionCompletedDialog)}::SetDataError: Not found collection by id: {CollectionId}";
                    SyrinoLogger.LogError(msg);
                    if (InstanceBase<Logs.RemoteLogger>.IsCompleteItilialize)
                    {
                        InstanceBase<Logs.RemoteLogger>.Instance.LogMessage("exception", msg);
                    }
                
                    Close();
                    return;
                }
                
                var collection = collectionsInfo[CollectionId];
                // The translated COLLECTION_COMLETE_TITLE string is the format pattern, and the
                // collection title is its only argument.
                _title.text = string.Format(ResourcesService.Translate("COLLECTION_COMLETE_TITLE"), collection.Title);
                _reward.SetData(collection.RewardItems);
                
            });
         

            // LoadData does not wait on the Execute callback and only yields a single frame.
            yield return null;
        }

        public void OnCollectButtonClicked()
        {
            this.Close();
        }
    }
}
