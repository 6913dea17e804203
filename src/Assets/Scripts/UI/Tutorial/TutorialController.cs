/*
 * Runs the in-game tutorial as a set of pages, each of which waits for its own condition. Init
 * builds two page tables, a numbered chain and a set of independent pages, and Load restores saved
 * progress from ClientOnlySaver to fill the active list. Once SetPagesTransform supplies the scene
 * UI, Update polls the active list each frame and shows the first page whose Condition holds.
 * Polling stays paused while that page's Action coroutine runs, and TutorialStepCallback then
 * removes the page, queues the next chain page and resumes polling. SaveChain writes the resume
 * point on every client save, and Load reads it back on the next launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Tutorial.Pages;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial
{
	public class TutorialController : InstanceBase<TutorialController>
	{
		/// <summary>
		/// Tag of UI objects that TutorialMaskReciver hit-tests first on a mask click; only a hit
		/// on one of these runs a pending PreclickAction and then clears it.
		/// </summary>
		public const string ClickMaskTag = "WaitClick";

		/// <summary>
		/// Tag of objects that also receive clicks passed through the mask, but without
		/// PreclickAction.
		/// </summary>
		public const string CanClickTag = "CanClick";

		/// <summary>
		/// Load queues independent pages only while the player's game count is below this.
		/// </summary>
		public const int MaxGamesCountToShowIndependentPages = 100;

		public const int MaxGamesCountToShowAvatarPage = 50;

		[SerializeField]
		private InfoView _infoView;

		[SerializeField]
		private InstructionView _instructionView;

		/// <summary>
		/// Chain pages keyed by type; the chain advances by numeric value, so the page after type N
		/// is the entry for N + 1 when one exists.
		/// </summary>
		private Dictionary<TutorialPageType, BasePage> _allChainPages;

		/// <summary>
		/// Each of these pages is shown once; finishing one stores 1 under its enum name so Load
		/// skips it later.
		/// </summary>
		private Dictionary<TutorialPageType, BasePage> _allIndependentPages;

		/// <summary>
		/// Pages currently eligible to show; Update polls them in list order, so an earlier page
		/// wins when several conditions hold.
		/// </summary>
		private List<BasePage> _tutorialPages;

		/// <summary>
		/// True while Update may poll for a page; cleared while a page is on screen.
		/// </summary>
		private bool _isLogicActive;

		/// <summary>
		/// Last chain page shown; SaveChain starts its search for a resume point here.
		/// </summary>
		private TutorialPageType _currentTutorialPage;

		private Transform _pagesTransform;

		public bool IsDemoGamePassed { get; set; }

		public bool IsGreetingPassed { get; set; }

		public bool IsAuthPassed { get; set; }

		public bool IsChainFinished { get; set; }

		public bool AreAllIndependentFinished { get; private set; }

		public SceneSwitcher.Scene PagesTransformScene { get; private set; }

		public bool IsCompletelyFinished
		{
			get { return IsChainFinished && AreAllIndependentFinished; }
		}

		/// <summary>
		/// Set when any page is shown and cleared only after a page numbered Goodbye or higher
		/// finishes, so it stays true between consecutive chain pages.
		/// </summary>
		public bool IsShowing { get; private set; }

		public Transform PagesTransform
		{
			get { return _pagesTransform; }
		}

		/// <summary>
		/// Must run before Update or SaveChain, which both read the page tables; each page is built
		/// with its view type and the same enum value as its key, because lookups go through
		/// TutorialType.
		/// </summary>
		public override void Init()
		{
			_allChainPages = new Dictionary<TutorialPageType, BasePage>
			{
				{ TutorialPageType.Greeting, new GreetingPage(PageViewType.Info, TutorialPageType.Greeting, true) },
				{ TutorialPageType.BeginNewGame, new BeginNewGamePage(PageViewType.Instruction, TutorialPageType.BeginNewGame, false) },
				{ TutorialPageType.ChoosePlayersCount, new ChoosePlayersCountPage(PageViewType.Instruction, TutorialPageType.ChoosePlayersCount, false) },
				{ TutorialPageType.BeginNewGameEnd, new BeginNewGameEndPage(PageViewType.Instruction, TutorialPageType.BeginNewGameEnd, false) },
				{ TutorialPageType.ReadyButton, new ReadyButtonPage(PageViewType.Instruction, TutorialPageType.ReadyButton, false) },
				{ TutorialPageType.SwipingTutor, new SwipingPage(PageViewType.Info, TutorialPageType.SwipingTutor, false) },
				{ TutorialPageType.Beated, new BeatedPage(PageViewType.Instruction, TutorialPageType.Beated, false) },
				{ TutorialPageType.ExitGame, new ExitGamePage(PageViewType.Info, TutorialPageType.ExitGame, false) },
				{ TutorialPageType.Shop, new ShopPage(PageViewType.Instruction, TutorialPageType.Shop, true) },
				{ TutorialPageType.GiveChips, new GiveChipsPage(PageViewType.Info, TutorialPageType.GiveChips, true) },
				{ TutorialPageType.BetSlider, new BetSliderPage(PageViewType.Instruction, TutorialPageType.BetSlider, false) },
				{ TutorialPageType.Rating, new RatingPage(PageViewType.Instruction, TutorialPageType.Rating, false) },
				{ TutorialPageType.AuthenticationActivity, new Assets.Scripts.GameTableUI.Views.Tutorial.Pages.AuthenticationPage(PageViewType.Info, TutorialPageType.AuthenticationActivity, true) },
				{ TutorialPageType.ChangeName, new ChangeNamePage(PageViewType.Instruction, TutorialPageType.ChangeName, true) },
				{ TutorialPageType.Goodbye, new GoodbyePage(PageViewType.Info, TutorialPageType.Goodbye, false) }
			};
			_allIndependentPages = new Dictionary<TutorialPageType, BasePage>
			{
				{ TutorialPageType.SocialActivityPage, new SocialActivityPage(PageViewType.Info, TutorialPageType.SocialActivityPage, true) },
				{ TutorialPageType.CollectionsActivityPage, new CollectionsActivityPage(PageViewType.Info, TutorialPageType.CollectionsActivityPage, true) },
				{ TutorialPageType.RatingActivityPage, new RatingActivityPage(PageViewType.Info, TutorialPageType.RatingActivityPage, true) },
				{ TutorialPageType.SelectAvatarPage, new SelectAvatarPage(PageViewType.Instruction, TutorialPageType.SelectAvatarPage, true) },
				{ TutorialPageType.PhotoPage, new PhotoPage(PageViewType.Instruction, TutorialPageType.PhotoPage, true) },
				{ TutorialPageType.IncreaseBetPage, new IncreaseBetPage(PageViewType.Instruction, TutorialPageType.IncreaseBetPage, true) }
			};
			_currentTutorialPage = TutorialPageType.Greeting;
			_tutorialPages = new List<BasePage>();
			// Every client save also records the tutorial resume point through this subscription.
			ClientOnlySaver.OnSaveClientData += SaveChain;
			Load();
		}

		private void Update()
		{
			// Nothing shows until SetPagesTransform has supplied a UI root, and nothing new starts
			// while a page is already running.
			if (_pagesTransform != null && _tutorialPages != null && _tutorialPages.Count > 0 && _isLogicActive)
			{
				foreach (BasePage page in _tutorialPages)
				{
					if (page.Condition())
					{
						IsShowing = true;
						InstanceBase<AnalyticsManager>.Instance.SendTutorialInfo(page.TutorialType);
						// Only chain pages move the resume point; independent pages leave it
						// unchanged.
						if (_allChainPages.ContainsKey(page.TutorialType))
						{
							_currentTutorialPage = page.TutorialType;
						}
						// Pauses polling and locks the back button for as long as the page runs.
						SetTutorialActive(true);
						ChangePageView(page.PageViewType);
						_pagesTransform.gameObject.SetActive(true);
						// The page's Action receives TutorialStepCallback, the only shown path
						// that removes the page and resumes polling.
						page.ActionCoroutine = StartCoroutine(page.Action(TutorialStepCallback));
						// At most one page starts per frame.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Called per scene with that scene's tutorial root; the two views are re-read from its
		/// children, replacing any set in the inspector, and polling is re-enabled.
		/// </summary>
		public void SetPagesTransform(Transform value, SceneSwitcher.Scene scene)
		{
			_pagesTransform = value;
			_infoView = _pagesTransform.GetComponentInChildren<InfoView>();
			_instructionView = _pagesTransform.GetComponentInChildren<InstructionView>();
			SetTutorialActive(false);
			PagesTransformScene = scene;
		}

		public TutorialView GetPageView(PageViewType pageView)
		{
			switch (pageView)
			{
				case PageViewType.Info:
					return _infoView;
				case PageViewType.Instruction:
					return _instructionView;
				default:
					throw new ArgumentOutOfRangeException("pageView", pageView, null);
			}
		}

		/// <summary>
		/// The flag names the page state: true locks the back button and stops polling, false
		/// unlocks it and lets Update poll again.
		/// </summary>
		private void SetTutorialActive(bool active)
		{
			global::Scripts.BackButtonController.LockBackButton("Tutorial", active);
			_isLogicActive = !active;
		}

		private void ChangePageView(PageViewType pageView)
		{
			// Skips view switching once the scene's tutorial root has been destroyed.
			if (MonoBehaviourExtensions.IsDestroy(PagesTransform))
			{
				return;
			}
			switch (pageView)
			{
				case PageViewType.Info:
					_infoView.gameObject.SetActive(true);
					_instructionView.gameObject.SetActive(false);
					break;
				case PageViewType.Instruction:
					_infoView.gameObject.SetActive(false);
					_instructionView.gameObject.SetActive(true);
					break;
				default:
					throw new ArgumentOutOfRangeException("pageView", pageView, null);
			}
		}

		/// <summary>
		/// Runs when a page ends. Example: finishing ReadyButton (5) queues SwipingTutor (6), while
		/// finishing Goodbye (15) queues nothing because 16 is not a chain key; finishing an
		/// independent page likewise queues nothing.
		/// </summary>
		private IEnumerator TutorialStepCallback(BasePage currentPage)
		{
			_tutorialPages.Remove(currentPage);
			TutorialPageType nextPage = currentPage.TutorialType + 1;
			// The Contains check keeps a page from being queued twice, for example when Load has
			// already added it.
			if (_allChainPages.ContainsKey(nextPage) && !_tutorialPages.Contains(_allChainPages[nextPage]))
			{
				_tutorialPages.Add(_allChainPages[nextPage]);
			}
			// Independent pages are saved immediately, while chain progress is written only
			// through SaveChain.
			if (_allIndependentPages.ContainsKey(currentPage.TutorialType))
			{
				InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetInt(currentPage.TutorialType.ToString(), 1);
				InstanceBase<ClientOnlySaver>.Instance.Save();
			}
			_infoView.gameObject.SetActive(false);
			_instructionView.gameObject.SetActive(false);
			SetTutorialActive(false);
			// Independent pages are numbered above Goodbye, so they clear IsShowing here as well.
			if (currentPage.TutorialType >= TutorialPageType.Goodbye)
			{
				IsShowing = false;
			}
			yield return null;
		}

		/// <summary>
		/// Stores one string under TutorialPage: Reset, None, or the name of the nearest page at or
		/// after the current one whose NeedToSave is set. Example: if pages 2 through 8 report
		/// false and AuthenticationActivity (9) reports true, starting at BeginNewGame (2) saves
		/// AuthenticationActivity, and a restart resumes there.
		/// </summary>
		private void SaveChain(ISmartHashtable smartHashtable)
		{
			if (ConsoleFormer.NeedToResetTutorial)
			{
				smartHashtable.SetString("TutorialPage", "Reset");
				return;
			}
			if (IsChainFinished)
			{
				smartHashtable.SetString("TutorialPage", "None");
				return;
			}
			TutorialPageType pageType = _currentTutorialPage;
			while (true)
			{
				// Reaching Goodbye counts as done; this bound also keeps the lookup inside the
				// chain table, whose keys end at Goodbye.
				if (pageType >= TutorialPageType.Goodbye)
				{
					smartHashtable.SetString("TutorialPage", "None");
					break;
				}
				if (_allChainPages[pageType].NeedToSave)
				{
					smartHashtable.SetString("TutorialPage", pageType.ToString());
					break;
				}
				pageType++;
			}
		}

		/// <summary>
		/// Queues the unpassed independent pages first, then uses the saved chain value to pick one
		/// outcome: finished, resume from a saved page, or the full fixed chain.
		/// </summary>
		private void Load()
		{
			string tutorialPage = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString("TutorialPage", string.Empty);
			string showOnLaunchValue = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetString("ShowTutorialOnLaunch", string.Empty);
			// A missing ShowTutorialOnLaunch value means the tutorial shows; any other text must
			// parse as a bool, or bool.Parse throws.
			bool showOnLaunch = string.IsNullOrEmpty(showOnLaunchValue) || bool.Parse(showOnLaunchValue);
			// Starts true and is cleared by the first unpassed independent page; with 100 or more
			// games no page is checked, so it stays true.
			AreAllIndependentFinished = true;
			int gamesCount = PlayerDataStorage.LastStatistics.Games;
			if (gamesCount < MaxGamesCountToShowIndependentPages)
			{
				foreach (TutorialPageType pageType in _allIndependentPages.Keys)
				{
					bool isPassed = InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt(pageType.ToString(), 0L) == 1L;
					if (!isPassed)
					{
						_tutorialPages.Add(_allIndependentPages[pageType]);
						AreAllIndependentFinished = false;
					}
				}
			}
			// True when the saved value is None or show-on-launch is turned off.
			if (tutorialPage == "None" || tutorialPage != "None" && !showOnLaunch)
			{
				IsChainFinished = true;
				return;
			}
			bool needFullChain = true;
			if (!string.IsNullOrEmpty(tutorialPage))
			{
				// The stored text must be a TutorialPageType name, or Enum.Parse throws.
				TutorialPageType savedPage = (TutorialPageType)Enum.Parse(typeof(TutorialPageType), tutorialPage);
				if (savedPage == TutorialPageType.Reset)
				{
					// Reset restarts from Greeting, which then takes the full-chain branch below.
					savedPage = TutorialPageType.Greeting;
				}
				// Example: saved ExitGame (8) sets only IsGreetingPassed; saved
				// AuthenticationActivity (9) also sets IsDemoGamePassed; saved ChangeName (10)
				// sets all three.
				if (savedPage > TutorialPageType.Greeting)
				{
					needFullChain = false;
					IsGreetingPassed = true;
				}
				else
				{
					LobbyManager.NeedToShowGreetingTutorial = true;
				}
				if (savedPage >= TutorialPageType.AuthenticationActivity)
				{
					IsDemoGamePassed = true;
				}
				if (savedPage > TutorialPageType.AuthenticationActivity)
				{
					IsAuthPassed = true;
				}
				// A saved Greeting is added here too, but the full chain below replaces the list.
				_tutorialPages.Add(_allChainPages[savedPage]);
			}
			else if (!LobbyManager.NeedToShowGreetingTutorial)
			{
				// With no saved value and no greeting request, the chain counts as finished, and
				// None is written so later launches take the early return.
				IsChainFinished = true;
				InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString("TutorialPage", "None");
				return;
			}
			if (needFullChain)
			{
				// Replaces the whole list with a fixed set, including the independent pages queued
				// above; the remaining chain pages are then reached one at a time through
				// TutorialStepCallback.
				_tutorialPages = new List<BasePage>
				{
					_allChainPages[TutorialPageType.Greeting],
					_allChainPages[TutorialPageType.ReadyButton],
					_allChainPages[TutorialPageType.ExitGame],
					_allChainPages[TutorialPageType.AuthenticationActivity],
					_allChainPages[TutorialPageType.ChangeName],
					_allIndependentPages[TutorialPageType.SocialActivityPage],
					_allIndependentPages[TutorialPageType.CollectionsActivityPage],
					_allIndependentPages[TutorialPageType.RatingActivityPage],
					_allIndependentPages[TutorialPageType.SelectAvatarPage],
					_allIndependentPages[TutorialPageType.PhotoPage],
					_allIndependentPages[TutorialPageType.IncreaseBetPage]
				};
			}
			// Re-enables polling; the early returns above skip this step.
			SetTutorialActive(false);
		}

		/// <summary>
		/// Returns the largest y among the corners. Element 0 seeds the result, so the array must
		/// not be empty. Used with the three helpers below to build a bounding rect.
		/// </summary>
		public static float GetMaxYValue(Vector3[] oCorner)
		{
			float max = oCorner[0].y;
			for (int i = 0; i < oCorner.Length; i++)
			{
				if (max < oCorner[i].y)
				{
					max = oCorner[i].y;
				}
			}
			return max;
		}

		/// <summary>
		/// Same scan as GetMaxYValue, keeping the smallest y.
		/// </summary>
		public static float GetMinYValue(Vector3[] oCorner)
		{
			float min = oCorner[0].y;
			for (int i = 0; i < oCorner.Length; i++)
			{
				if (min > oCorner[i].y)
				{
					min = oCorner[i].y;
				}
			}
			return min;
		}

		/// <summary>
		/// Same scan, keeping the largest x.
		/// </summary>
		public static float GetMaxXValue(Vector3[] oCorner)
		{
			float max = oCorner[0].x;
			for (int i = 0; i < oCorner.Length; i++)
			{
				if (max < oCorner[i].x)
				{
					max = oCorner[i].x;
				}
			}
			return max;
		}

		/// <summary>
		/// Same scan, keeping the smallest x.
		/// </summary>
		public static float GetMinXValue(Vector3[] oCorner)
		{
			float min = oCorner[0].x;
			for (int i = 0; i < oCorner.Length; i++)
			{
				if (min > oCorner[i].x)
				{
					min = oCorner[i].x;
				}
			}
			return min;
		}

		/// <summary>
		/// Picks which of the two views a page uses; GetPageView and ChangePageView throw for any
		/// other value.
		/// </summary>
		public enum PageViewType
		{
			Info = 0,
			Instruction = 1
		}

		/// <summary>
		/// Values are ordered: the chain steps by +1, and comparisons such as &gt;= Goodbye and
		/// &gt;= AuthenticationActivity depend on this numbering.
		/// </summary>
		[Flags]
		public enum TutorialPageType
		{
			Reset = 0,
			Greeting = 1,
			BeginNewGame = 2,
			ChoosePlayersCount = 3,
			BeginNewGameEnd = 4,
			ReadyButton = 5,
			SwipingTutor = 6,
			Beated = 7,
			ExitGame = 8,
			AuthenticationActivity = 9,
			ChangeName = 10,
			Shop = 11,
			GiveChips = 12,
			BetSlider = 13,
			Rating = 14,
			Goodbye = 15,
			SocialActivityPage = 16,
			CollectionsActivityPage = 17,
			RatingActivityPage = 18,
			SelectAvatarPage = 19,
			HatPage = 20,
			PhotoPage = 21,
			IncreaseBetPage = 22
		}
	}
}
