/*
 * Builds the profile screen for an infinite scroll list. A flat list of links maps each scroll
 * position to a holder kind and, where needed, to a category and a row. UpdapteData rebuilds the
 * links from the user infos and collection items, grouping items by type into sorted categories.
 * The scroll base then reads ItemCount, ElementType, GetHolderType and OnBindViewHolder for each
 * position. Bound rows of selectable categories join a shared unselect event, so a selection in
 * one row can clear the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Collections;
using Assets.Scripts.Logs;
using Assets.Scripts.Models.Profile;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.ProfileView.Holders;
using Assets.Scripts.UI.Views.Lobby.Profile.Holders;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.IOHelper;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UI.ProfileView.Holders;
using UI.Views.Lobby.Profile.Holders;
using UnityEngine;

namespace UI.Views.Lobby.Profile
{
    public class ProfileAdapter : ScrollAdapter<CollectionItem, ElementCategory>
    {
        private const string CategoryHolders = "profile_holders";
        private const string TipText = "PROFILE_TIP_TEXT";
        /// <summary>
        /// Fixed display order of category types; any type not listed gets 999 from
        /// GetOrderCategory and so sorts after all of these.
        /// </summary>
        private static readonly Dictionary<string, int> OrderDictionary = new Dictionary<string, int>
        {
            { "hat", 0 },
            { "smile", 1 },
            { "text", 2 },
        };
        /// <summary>
        /// Only categories of exactly this type let the player select items; LINQ Contains matches
        /// it case-sensitively here.
        /// </summary>
        private static readonly string[] CanSelectTypes = new string[] { "hat" };
        private const int ItemInLine = 3;

        /// <summary>
        /// One collection type, holding its translated title, its items and whether they can be
        /// selected.
        /// </summary>
        public class ProfileCategoryItems
        {
            public readonly string CategoryName;
            public readonly string Type;
            public readonly List<CollectionItem> Items;
            public readonly bool CanSelect;

            public ProfileCategoryItems(string type, bool canSelect)
            {
                Type = type;
                CategoryName = ResourcesService.Translate("COLLECTION_NAME_TYPE_" + type);
                CanSelect = canSelect;
                Items = new List<CollectionItem>();
            }
        }

        /// <summary>
        /// Entry for one scroll position. HolderIndex indexes _elementCategories, IndexCategory
        /// indexes _categories for titles and rows, and IndexItems is the row number within that
        /// category.
        /// </summary>
        private struct Link
        {
            public readonly int HolderIndex;
            public readonly int? IndexCategory;
            public readonly int? IndexItems;

            public Link(int holderIndex, int indexCategory, int indexItems)
            {
                HolderIndex = holderIndex;
                IndexCategory = indexCategory;
                IndexItems = indexItems;
            }

            public Link(int holderIndex, int indexCategory)
            {
                HolderIndex = holderIndex;
                IndexCategory = indexCategory;
                IndexItems = null;
            }

            public Link(int holderIndex)
            {
                HolderIndex = holderIndex;
                IndexCategory = null;
                IndexItems = null;
            }
        }

        private ProfileUserInfo[] _userInfos;
        private event Action UnselectAll;

        private List<ProfileCategoryItems> _categories = new List<ProfileCategoryItems>();
        private List<Link> _links = new List<Link>();
        /// <summary>
        /// Order matters: Link.HolderIndex values 0 to 5 refer to these entries by position, so
        /// inserting or reordering entries changes which holder each link shows.
        /// </summary>
        private readonly ElementCategory[] _elementCategories = new[]
        {
            new ElementCategory(CategoryHolders, "UserHolder"),
            new ElementCategory(CategoryHolders, "ProfileAccountsViewHolder"),
            new ElementCategory(CategoryHolders, "OponentUserHolder"),
            new ElementCategory("standart_holders", "TitleWithTips"),
            new ElementCategory(CategoryHolders, "ProfileColletionRow"),
            new ElementCategory(CategoryHolders, "Space")
        };

        /// <summary>
        /// The accounts panel appears only for a single user's own profile and never on the table
        /// scene.
        /// </summary>
        private Func<int, bool> _showAccountsHolderCondition = (userInfoLength) =>
        {
            return userInfoLength == 1 && !SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Table);
        };
        
        protected override ElementCategory[] AllElementCategories
        {
            get { return _elementCategories; }
        }

        public System.Action OnReportBtnClick { get; set; }
        public System.Action OnReportCallback { get; set; }

        /// <summary>
        /// Without collection data, only the header links are built, so the list shows just the
        /// user or opponent panel and possibly the accounts panel.
        /// </summary>
        public ProfileAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject, ProfileUserInfo[] usersInfo) : base(owner, getObject)
        {
            AddDefaultLinks(usersInfo);
        }

        public ProfileAdapter(InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObvjetc, ProfileUserInfo[] usersInfo, [NotNull] ICollection<CollectionItem> data)
            : base(owner, getObvjetc, data)
        {
            UpdapteData(usersInfo, data);
        }

        /// <summary>
        /// A single user gets the own-profile panel (index 0). Any other count gets the opponent
        /// panel (index 2), which binds the first two user infos.
        /// </summary>
        private void AddDefaultLinks(ProfileUserInfo[] userInfos)
        {
            _userInfos = userInfos;
            _links.Add(new Link(userInfos.Length == 1 ? 0 : 2));
            if (_showAccountsHolderCondition(userInfos.Length))
            {
                _links.Add(new Link(1, 1));
            }
        }

        /// <summary>
        /// Example: "smile" gives 1, while an unlisted type such as "badge" gives 999.
        /// </summary>
        private static int GetOrderCategory(ProfileCategoryItems category)
        {
            string typeCollection = category.Type;
            return OrderDictionary.ContainsKey(typeCollection) ? OrderDictionary[typeCollection] : 999;
        }

        /// <summary>
        /// Rebuilds every link and category from scratch; both lists are cleared first so repeated
        /// calls don't pile up entries.
        /// </summary>
        internal void UpdapteData(ProfileUserInfo[] usersInfo, ICollection<CollectionItem> data)
        {
            _links.Clear();
            _categories.Clear();

            AddDefaultLinks(usersInfo);

            // With no items, or when two profiles are shown, only the header links remain and no
            // collection is listed.
            if (data.Count == 0 || usersInfo.Length == 2)
            {
                return;
            }

            bool isCurrentSceneTable = SceneSwitcher.IsCurrentScene(SceneSwitcher.Scene.Table);

            Dictionary<string, int> indexDictionary = new Dictionary<string, int>();
            foreach (CollectionItem item in data)
            {
                string typeCollection = item.Type;
                // On the table scene only hat items are kept, matched without regard to case.
                if (isCurrentSceneTable && !typeCollection.Equals("hat", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Categories are created in the order their type first appears, and
                // indexDictionary remembers each one's slot so later items of that type join it.
                if (!indexDictionary.ContainsKey(typeCollection))
                {
                    indexDictionary[typeCollection] = _categories.Count;
                    _categories.Add(new ProfileCategoryItems(typeCollection, CanSelectTypes.Contains(typeCollection)));
                }

                _categories[indexDictionary[typeCollection]].Items.Add(item);
            }

            Comparer<int> comparer = Comparer<int>.Default;
            Comparison<ProfileCategoryItems> categoryConparison = delegate (ProfileCategoryItems items1, ProfileCategoryItems items2)
            {
                return comparer.Compare(GetOrderCategory(items1), GetOrderCategory(items2));
            };
            // List.Sort is not stable, so categories that share an order value, such as several
            // unlisted types at 999, have no fixed order among themselves.
            _categories.Sort(categoryConparison);

            int indexCategory = 0;
            // The comparison is negated, so items sort by Stars from highest to lowest.
            Comparison<CollectionItem> itemConparison = delegate (CollectionItem items1, CollectionItem items2)
                {
                    return -comparer.Compare(items1.Stars, items2.Stars);
                };
            
            // Each category adds a title link, one link per row, then a spacer link. indexCategory
            // follows the sorted order, so the links line up with _categories.
            foreach (ProfileCategoryItems category in _categories)
            {
                _links.Add(new Link(3, indexCategory));
                category.Items.Sort(itemConparison);
                // Rows round up: 7 items at 3 per line give 3 rows, and the last row holds one
                // item.
                int countRow = Mathf.CeilToInt(((float)category.Items.Count) / ItemInLine);
                for (int indexRow = 0; indexRow < countRow; indexRow++)
                {
                    _links.Add(new Link(4, indexCategory, indexRow));
                }
                _links.Add(new Link(5));
                indexCategory++;
            }
        }

        private ElementCategory GetElement(int position)
        {
            return _elementCategories[_links[position].HolderIndex];
        }

        /// <summary>
        /// One scroll position per link, so the count includes header, title, row and spacer
        /// entries.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                return _links.Count;
            }
        }

        public override object ElementType(int position)
        {
            return GetElement(position);
        }

        /// <summary>
        /// Maps view positions to holder class types
        /// </summary>
        public override Type GetHolderType(int position)
        {
            // Switches on the holder name of the link's element category. A name with no case
            // throws, so any entry added to _elementCategories needs a matching case here.
            switch (GetElement(position).ObjectName)
            {
                case "TitleWithTips":
                    return typeof(Views.Holders.TitleWithTipsHolder);
                case "UserHolder":
                    return typeof(ProfileUserHolder);
                case "OponentUserHolder":
                    return typeof(OponentProfileUserHolder);
                case "Space":
                    return typeof(Views.Lobby.Ladder.Holders.SpaceHolder);
                case "ComparePlayersViewHolder":
                    return typeof(ComparePlayersViewHolder);
                case "ReportPlayerViewHolder":
                    return typeof(ReportPlayerViewHolder);
                case "IdPanel":
                    return typeof(IdFieldViewHolder);
                case "VersionPanel":
                    return typeof(FieldWithCopyBtnViewHolder);
                case "ProfileColletionRow":
                    return typeof(ProfileCollectionItemsRowHolder);
                case "ProfileAccountsViewHolder":
                    return typeof(Assets.Scripts.LobbyUI.Profile.Holders.ProfileAccountsViewHolder);
                default:
                    throw new Exception("ProfileAdapter:: GetHolderTypeError: Unknown type");
            }
        }

        /// <summary>
        /// Serializes the client-side save table to JSON and sends it as a "user_save" remote log
        /// message; it is passed as a callback to the own-profile holder.
        /// </summary>
        private static void SendUserSave()
        {
            var dict = ClientOnlySaver.Instance.SmartHashtable.ToJson();
            RemoteLogger.Instance.LogMessage("user_save", dict.ToString());
        }

        /// <summary>
        /// The base binding runs first, then the holder is filled according to the element name at
        /// this position. The casts assume GetHolderType produced the matching holder type.
        /// </summary>
        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            base.OnBindViewHolder(viewHolder, position);
            ElementCategory element = GetElement(position);
            switch (element.ObjectName)
            {
                case "":
                    break;
                // The opponent view needs at least two user infos: it gets the first and second
                // entries together with both report callbacks.
                case "OponentUserHolder":
                    ((OponentProfileUserHolder)viewHolder).SetData(_userInfos[0], _userInfos[1], "PROFILE_COPY_TO_CLIPBOARD_TEXT", OnReportBtnClick, OnReportCallback);
                    break;
                case "TitleWithTips":
                    ((Views.Holders.TitleWithTipsHolder)viewHolder).SetTitleWithTips(_categories[_links[position].IndexCategory.Value].CategoryName, ResourcesService.Translate(TipText));
                    break;
                case "UserHolder":
                    ((ProfileUserHolder)viewHolder).SetData(_userInfos[0], "PROFILE_COPY_TO_CLIPBOARD_TEXT", SendUserSave);
                    break;
                case "ComparePlayersViewHolder":
                    ((ComparePlayersViewHolder)viewHolder).SetData(_userInfos);
                    break;
                // The row holder gets the whole sorted item list, the row size, this row's number
                // and the shared unselect action to call before a selection.
                case "ProfileColletionRow":
                    Link link = _links[position];
                    ProfileCategoryItems category = _categories[link.IndexCategory.Value];
                    ProfileCollectionItemsRowHolder holder = (ProfileCollectionItemsRowHolder)viewHolder;

                    holder.SetData(category.CanSelect, category.Items, ItemInLine, link.IndexItems.Value, OnUnselectAllItems);
                    // Selectable rows subscribe their UnselectItems to UnselectAll, so one call of
                    // OnUnselectAllItems clears every subscribed row.
                    if (category.CanSelect)
                    {
                        UnselectAll += holder.UnselectItems;
                    }
                    break;
                case "ProfileAccountsViewHolder":
                    break;
            }
        }

        /// <summary>
        /// Marks position 0, the top user panel, as changed so it redraws, then calls
        /// OnReportCallback if it is set.
        /// </summary>
        private void OnGetDialogCallback()
        {
            NotifyByElement(BaseScrollNotify.ChangeElement, 0);

            if (OnReportCallback != null)
            {
                OnReportCallback.Invoke();
            }
        }

        private void OnUnselectAllItems()
        {
            if (UnselectAll != null)
            {
                UnselectAll.Invoke();
            }
        }
    }
}
