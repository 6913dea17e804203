/*
 * Shows the player's friends in an infinite scroll, narrowed by the search field and ordered by
 * the chosen filter, together with up to nine VK friend profiles. OnShow subscribes to SocialModel
 * events and lazily runs Init, which wires the UI listeners, builds the filter-to-handler table
 * and creates the scroll adapter; OnHide unsubscribes. Every event, filter change and search edit
 * ends in Repaint. Repaint reads SocialModel.Friends and filters it by name. It passes the result
 * to the handler for the current filter, which returns one titled block keyed 0, and hands that
 * block to the adapter. Init must run before Repaint, since Repaint uses both the handler table
 * and the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Referal;
using Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using Assets.Scripts.UI.Views.UIPool;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using TMPro;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	internal class FriendsList : HideableView
	{

		private const string FriendsByOnlineLocalizationKey = "FRIENDS_BLOCK_BY_ONLINE_NAME";

		private const string FriendsByPopularityLocalizationKey = "FRIENDS_BLOCK_BY_POPULARITY_NAME";

		private const string FriendsByNewnessLocalizationKey = "FRIENDS_BLOCK_BY_NEWNESS_NAME";

		private const string NoFriendsLocalizationKey = "FRIENDS_NO_FRIENDS_TEXT";

		private const string FriendsNotFoundLocalizationKey = "FRIENDS_NOT_FOUND_TEXT";

		private const string InviteFriendsDialogTitleLocalizationKey = "SOCIAL_INVITE_FRIEND_DIALOG_TITLE";

		[SerializeField]
		private FriendsFilter _filter;

		[SerializeField]
		private TMP_InputField _searchInputField;

		[SerializeField]
		private InfiniteScrollRect _scroll;

		[SerializeField]
		private HideableView _scrollHideableView;

		[SerializeField]
		private ChatBlock _chatBlock;

		[SerializeField]
		private GameObject _emptyObj;

		[SerializeField]
		private GameObject _emptyBkg;

		[SerializeField]
		private GameObject _notFountObj;

		[SerializeField]
		private Button _addFriendButton;

		[SerializeField]
		private Button _findFriendButton;

		[SerializeField]
		private Button _friendEnterCode;

		private readonly List<FriendsListItem> _friendsUpperItems = new List<FriendsListItem>();

		private readonly List<FriendsListItem> _friendsBottomItems = new List<FriendsListItem>();

		/// <summary>
		/// Maps a filter type to a function that orders the friends and wraps them with a header
		/// title; Repaint indexes it with the current filter, so every type the filter can report
		/// needs a key.
		/// </summary>
		private Dictionary<FriendsFilter.Type, Func<List<SocialPlayerInfo>, bool, Dictionary<int, FriendsListHeaderData>>> _handlersByFilterType;

		private FriendsScrollAdapter _scrollAdapter;

		private Action<SocialPlayerInfo> _onItemClickAction;

		/// <summary>
		/// Set by Init and cleared in OnDestroy; NonSerialized keeps Unity from saving it, so a new
		/// instance starts with it false.
		/// </summary>
		[NonSerialized]
		private bool _wasInited;

		private string _searchQueryCached = string.Empty;

		/// <summary>
		/// True while the player has played at most 50 games and has no referral master; for
		/// example, 50 games with an empty Master gives true, while 51 games gives false.
		/// </summary>
		public static bool EnterCodeCondition
		{
			get
			{
				return PlayerDataStorage.LastStatistics.Games <= 50 && string.IsNullOrEmpty(PlayerDataStorage.Referal.Master);
			}
		}

		public void SetOnItemClickAction(Action<SocialPlayerInfo> action)
		{
			_onItemClickAction = action;
		}



		/// <summary>
		/// Callbacks are registered on every show and removed in OnHide, so SocialModel events
		/// drive repaints while the view is shown.
		/// </summary>
		protected override void OnShow()
		{
			InstanceBase<SocialModel>.Instance.AddCallback("EvtAcceptInvite", OnInviteAccepted, false);
			InstanceBase<SocialModel>.Instance.AddCallback("AcceptInvite", AcceptInviteCallback, false);
			InstanceBase<SocialModel>.Instance.AddCallback("AcceptInviteBatch", AcceptAllInvitesCallback, false);
			InstanceBase<SocialModel>.Instance.AddCallback("EvtRemoveFriend", RemovedFromFriendsCallback, false);
			InstanceBase<SocialModel>.Instance.AddCallback("RemoveFriend", RemoveFriendCallback, false);
			InstanceBase<SocialModel>.Instance.AddCallback("PlayerStatus", OnPlayerStatusChanged, false);
			InstanceBase<SocialModel>.Instance.AddCallback("GetKnownPlayersStatus", OnReceivePlayersStatuses, false);
			InstanceBase<SocialModel>.Instance.AddCallback("GetSocialInfo", GetSocialInfoCallback, false);
			// Init runs once per object lifetime, before the first Repaint needs its handler table
			// and adapter.
			if (!_wasInited)
			{
				Init();
			}
			_scroll.SetActive(true);
			Repaint();
		}

		protected override void OnHide()
		{
			// Unsubscribing is skipped when SocialModel is not initialized.
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				InstanceBase<SocialModel>.Instance.RemoveCallback("EvtAcceptInvite", OnInviteAccepted);
				InstanceBase<SocialModel>.Instance.RemoveCallback("AcceptInvite", AcceptInviteCallback);
				InstanceBase<SocialModel>.Instance.RemoveCallback("AcceptInviteBatch", AcceptAllInvitesCallback);
				InstanceBase<SocialModel>.Instance.RemoveCallback("EvtRemoveFriend", RemovedFromFriendsCallback);
				InstanceBase<SocialModel>.Instance.RemoveCallback("RemoveFriend", RemoveFriendCallback);
				InstanceBase<SocialModel>.Instance.RemoveCallback("PlayerStatus", OnPlayerStatusChanged);
				InstanceBase<SocialModel>.Instance.RemoveCallback("GetKnownPlayersStatus", OnReceivePlayersStatuses);
				InstanceBase<SocialModel>.Instance.RemoveCallback("GetSocialInfo", GetSocialInfoCallback);
			}
			// The scroll is deactivated only after its own Awake has completed.
			if (_scroll.IsAwakeComplete)
			{
				_scroll.SetActive(false);
			}
			_addFriendButton.gameObject.SetActive(false);
			_friendEnterCode.gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			_wasInited = false;
			ClearEvents();
		}

		private void ClearEvents()
		{
			_filter.OnValueChange -= OnFilterValueChange;
			_addFriendButton.onClick.RemoveListener(OnAddFriendButtonClick);
			_searchInputField.onValueChanged.RemoveListener(OnSearchInputValueChange);
			_findFriendButton.onClick.RemoveListener(OnFindFriendButtonClick);
			_friendEnterCode.onClick.RemoveAllListeners();
		}

		private void Init()
		{
			// Removing the listeners first keeps a repeated Init from adding each handler twice;
			// the enter-code button loses all of its listeners, not just this one.
			ClearEvents();
			_filter.OnValueChange += OnFilterValueChange;
			_addFriendButton.onClick.AddListener(OnAddFriendButtonClick);
			_searchInputField.onValueChanged.AddListener(OnSearchInputValueChange);
			_findFriendButton.onClick.AddListener(OnFindFriendButtonClick);
			_friendEnterCode.onClick.AddListener(OnFriendEnterCodeButtonClick);
			// None and ByNewness share the newness ordering.
			_handlersByFilterType = new Dictionary<FriendsFilter.Type, Func<List<SocialPlayerInfo>, bool, Dictionary<int, FriendsListHeaderData>>>
			{
				{
					FriendsFilter.Type.None,
					(List<SocialPlayerInfo> friends, bool wasSearch) => PrepareDataByNewness(friends, wasSearch)
				},
				{
					FriendsFilter.Type.ByNewness,
					(List<SocialPlayerInfo> friends, bool wasSearch) => PrepareDataByNewness(friends, wasSearch)
				},
				{
					FriendsFilter.Type.ByPopularity,
					(List<SocialPlayerInfo> friends, bool wasSearch) => PrepareDataByPopularity(friends, wasSearch)
				},
				{
					FriendsFilter.Type.ByOnlineStatus,
					(List<SocialPlayerInfo> friends, bool wasSearch) => PrepareDataByOnlineStatus(friends, wasSearch)
				}
			};
			// The adapter loads row prefabs by element category through ResourcesSystem.GetPrefab.
			_scrollAdapter = new FriendsScrollAdapter(_scroll, new Func<ElementCategory, GameObject>(ResourcesSystem.GetPrefab));
			_scroll.SetAdapter(_scrollAdapter);
			_wasInited = true;
		}

		public static void OnFriendEnterCodeButtonClick()
		{
			// The setup callback removes the dialog's background sprite and sets the mask alpha to
			// 200/255, about 0.78. When the content has a LayoutElement with a positive preferred
			// width, the dialog is sized to that width.
			ShowViewHandler.ShowContentDialog<EnterCodeFromMessageDialog>("EnterCodeFromMessageDialog", "REFERRAL_ENTER_CODE_FROM_MESSAGE_TITLE", delegate(ContentDialog contentDialog, GameObject go)
			{
				contentDialog.BackgroundSprite = null;
				contentDialog.MaskAlpfa = 200f / 255f;
				LayoutElement component = go.GetComponent<LayoutElement>();
				if (component != null && component.preferredWidth > 0f)
				{
					contentDialog.SetWidht(component.preferredWidth);
				}
			}, true, null);
		}

		private void GetSocialInfoCallback(EventArgs obj)
		{
			Repaint();
		}

		private void OnInviteAccepted(EventArgs obj)
		{
			Repaint();
		}

		private void RemovedFromFriendsCallback(EventArgs obj)
		{
			Repaint();
		}

		private void RemoveFriendCallback(EventArgs obj)
		{
			// The cast throws if the event carries another EventArgs type; the list is rebuilt
			// only when the removal succeeded.
			SocialCallbackEventArgs socialCallbackEventArgs = (SocialCallbackEventArgs)(object)obj;
			if (socialCallbackEventArgs.IsSuccess)
			{
				Repaint();
			}
		}

		private void AcceptAllInvitesCallback(EventArgs obj)
		{
			// Rebuilds only when the batch accept succeeded.
			SocialIdsListEventArgs socialIdsListEventArgs = (SocialIdsListEventArgs)(object)obj;
			if (socialIdsListEventArgs.IsSuccess)
			{
				Repaint();
			}
		}

		private void AcceptInviteCallback(EventArgs obj)
		{
			SocialCallbackEventArgs socialCallbackEventArgs = (SocialCallbackEventArgs)(object)obj;
			if (socialCallbackEventArgs.IsSuccess)
			{
				Repaint();
			}
		}

		private void OnPlayerStatusChanged(EventArgs obj)
		{
			// Only the online filter orders by IsOnline, so a status change under another filter,
			// or for a player who isn't a friend, skips the rebuild.
			if (_filter.CurrentType == FriendsFilter.Type.ByOnlineStatus)
			{
				SocialPlayerStatusChangedEventArgs socialPlayerStatusChangedEventArgs = (SocialPlayerStatusChangedEventArgs)(object)obj;
				bool flag = InstanceBase<SocialModel>.Instance.IsFriend(socialPlayerStatusChangedEventArgs.PlayerId);
				if (flag)
				{
					Repaint();
				}
			}
		}

		private void OnReceivePlayersStatuses(EventArgs obj)
		{
			// Bulk status replies likewise matter only under the online filter, and only when they
			// succeed.
			if (_filter.CurrentType == FriendsFilter.Type.ByOnlineStatus)
			{
				SocialGetKnownPlayersStatusEventArgs socialGetKnownPlayersStatusEventArgs = (SocialGetKnownPlayersStatusEventArgs)(object)obj;
				if (socialGetKnownPlayersStatusEventArgs.IsSuccess)
				{
					Repaint();
				}
			}
		}

		private void OnFilterValueChange(FriendsFilter.Type currentFilterValue)
		{
			Repaint();
		}

		private void OnSearchInputValueChange(string text)
		{
			Repaint();
		}

		public static void OnAddFriendButtonClick()
		{
			ShowViewHandler.ShowContentDialog<InviteFriendsDialog>("InviteFriendsDialog", InviteFriendsDialogTitleLocalizationKey, null, true, null);
		}

		private void OnFindFriendButtonClick()
		{
			FindFriendDialog viewByType = UINavigatorData.GetViewByType<FindFriendDialog>();
			NavigationController.Instance.Show(viewByType, null, false);
		}

		private Dictionary<int, FriendsListHeaderData> PrepareDataByNewness(List<SocialPlayerInfo> friends, bool wasSearch)
		{
			string title = GetBlockHeaderTitle(FriendsByNewnessLocalizationKey, friends.Count, wasSearch);
			// Sorts in place, newest Time first; without a search the list is SocialModel.Friends
			// itself, so its order changes too.
			friends.Sort((SocialPlayerInfo x, SocialPlayerInfo y) => y.Time.CompareTo(x.Time));
			return new Dictionary<int, FriendsListHeaderData>
			{
				{
					0,
					new FriendsListHeaderData(title, friends)
				}
			};
		}

		private Dictionary<int, FriendsListHeaderData> PrepareDataByPopularity(List<SocialPlayerInfo> friends, bool wasSearch)
		{
			string title = GetBlockHeaderTitle(FriendsByPopularityLocalizationKey, friends.Count, wasSearch);
			// Sorts in place, highest MessagesCount first; counts 3, 10 and 7 come out as 10, 7,
			// 3.
			friends.Sort((SocialPlayerInfo x, SocialPlayerInfo y) => y.MessagesCount.CompareTo(x.MessagesCount));
			return new Dictionary<int, FriendsListHeaderData>
			{
				{
					0,
					new FriendsListHeaderData(title, friends)
				}
			};
		}

		private Dictionary<int, FriendsListHeaderData> PrepareDataByOnlineStatus(List<SocialPlayerInfo> friends, bool wasSearch)
		{
			string title = GetBlockHeaderTitle(FriendsByOnlineLocalizationKey, friends.Count, wasSearch);
			// Builds a new list with online friends first and each group by descending
			// MessagesCount; A (online, 2), B (offline, 9) and C (online, 5) come out as C, A, B.
			List<SocialPlayerInfo> data = friends.OrderByDescending((SocialPlayerInfo a) => a.IsOnline).ThenByDescending((SocialPlayerInfo a) => a.MessagesCount)
				.ToList();
			return new Dictionary<int, FriendsListHeaderData>
			{
				{
					0,
					new FriendsListHeaderData(title, data)
				}
			};
		}

		private string GetBlockHeaderTitle(string defaultTitleLocKey, int friendsCount, bool wasSearch)
		{
			string text = defaultTitleLocKey;
			// An empty block swaps the filter title for a not-found text after a search, or a
			// no-friends text otherwise; the chosen key is then translated.
			if (friendsCount == 0)
			{
				text = (wasSearch ? FriendsNotFoundLocalizationKey : NoFriendsLocalizationKey);
			}
			return ResourcesService.Translate(text);
		}

		private void Repaint()
		{
			List<SocialPlayerInfo> list = InstanceBase<SocialModel>.Instance.Friends;
			bool flag = false;
			// Any non-empty search text narrows the list and marks the result as a search, which
			// picks the empty-block title and is passed on to the adapter.
			if (_searchInputField.text != string.Empty)
			{
				list = Search(InstanceBase<SocialModel>.Instance.Friends, _searchInputField.text);
				flag = true;
			}
			// Placeholders and both action buttons are switched off on every rebuild before the
			// new data is handed over.
			_scrollHideableView.Show();
			_emptyObj.SetActive(false);
			_emptyBkg.SetActive(false);
			_notFountObj.SetActive(false);
			_friendEnterCode.gameObject.SetActive(false);
			_addFriendButton.gameObject.SetActive(false);
			// Throws KeyNotFoundException if the filter reports a type missing from the handler
			// table.
			Dictionary<int, FriendsListHeaderData> data = _handlersByFilterType[_filter.CurrentType](list, flag);
			// A fresh VK sample is drawn on each rebuild, so the nine profiles shown can change
			// from one repaint to the next.
			_scrollAdapter.Repaint(data, PrepareVKFriends(), flag, _chatBlock, _onItemClickAction);
		}

		private List<SocialPlayerInfo> Search(List<SocialPlayerInfo> collection, string query)
		{
			List<SocialPlayerInfo> list = new List<SocialPlayerInfo>();
			foreach (SocialPlayerInfo item in collection)
			{
				// Case-insensitive substring match on Name: the query "an" matches both "Anna" and
				// "Dan".
				if (item.Name.ToLower().Contains(query.ToLower()))
				{
					list.Add(item);
				}
			}
			return list;
		}

		private IUserProfile[] PrepareVKFriends()
		{
			IUserProfile[] friendsVK = InstanceBase<SocialModel>.Instance.GetFriendsVK();
			IUserProfile[] result;
			// With more than nine VK friends, nine distinct indices are picked at random, and any
			// index already taken is drawn again; for 12 friends, nine of 0..11 are chosen. With
			// nine or fewer, the platform's array itself is returned.
			if (friendsVK.Length > 9)
			{
				result = new IUserProfile[9];
				List<int> list = new List<int>(9);
				// Capacity is 9 here, so the loop runs nine times.
				for (int i = 0; i < list.Capacity; i++)
				{
					int num = UnityEngine.Random.Range(0, friendsVK.Length);
					while (list.Contains(num))
					{
						num = UnityEngine.Random.Range(0, friendsVK.Length);
					}
					list.Add(num);
				}
				int num2 = 0;
				// Copies the picked profiles in the order their indices were drawn.
				for (int j = 0; j < list.Count; j++)
				{
					result[num2] = friendsVK[list[j]];
					num2++;
				}
			}
			else
			{
				result = friendsVK;
			}
			return result;
		}
	}
}
