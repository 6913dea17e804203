/*
 * Drives the lobby league picker. A slider selects a league index, and two helper sliders with
 * fill images mark which leagues the player's chips unlock. The bet and maximum-win labels follow
 * the selection. Each selection goes to LeaguesManager.LeagueChange at once, but EndChangingLeague
 * waits for a short cooldown, and every further move pushes that cooldown back. The unlocked
 * maximum is recomputed when chips change, and league changes raised by the manager are mirrored
 * back onto the slider. A looping PlayableDirector tip animation is stopped while the selection
 * changes and started again when the cooldown ends.
 */
using System;
using System.Collections;
using Assets.Scripts.Helpers;
using Assets.Scripts.Leagues;
using Assets.Scripts.Services;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Lobby.SelectTabelActivityV2
{
    /// <summary>
    /// Контроллер смены лиг в лиге tables
    /// </summary>
    internal class LobbyLeaguesControllerV2 : MonoBehaviour
    {
        /// <summary>
        /// Margin kept at both ends of the zone fills when only some leagues are unlocked; the
        /// fills are interpolated between this value and one minus it.
        /// </summary>
        [SerializeField] private float _lockedZoneOffset;
        
        [Space(20)]
        [SerializeField] private Slider _slider;
        
        [SerializeField, BindInInspector("BetValue")] 
        private TextMeshProUGUI _betLabel;

        [SerializeField] private Button _playButton;
        [SerializeField] private Button _buyChipsButton;

        [SerializeField] private Image _lockedZoneFillImage;
        [SerializeField] private Image _lockedZoneLineFillImage;
        [SerializeField] private Image _unlockedZoneLineFillImage;
        [SerializeField] private Slider _lockedZoneSlider;
        [SerializeField] private Slider _avaliableZoneSlider;
        [SerializeField] private GameObject _lockedObj;
        [SerializeField]
        private MultiComponentState _states;

        [SerializeField] private TextMeshProUGUI _maxWinChips;

        [Space(20)]
        [SerializeField] private LobbyLeaguesHolderV2 _lobbyLeaguesHolderV2;

        /// <summary>
        /// Highest league index the player may play, or -1 when none is unlocked; it is compared
        /// with the selected index to choose CanPlay or DontPlay.
        /// </summary>
        private int _maxLeagueIndex;
        private int _currentLeagueIndex;
        
        /// <summary>
        /// Deadline in unscaled seconds for calling EndChangingLeague; -1 means nothing is pending,
        /// and Update checks it only while it is positive.
        /// </summary>
        [NonSerialized]
        private float _timeNextGetRooms = -1;

        [SerializeField] private float _timeNextGetRoomsCooldown = 0.4f;

        /// <summary>
        /// Seconds between replays of the tip animation, limited to 5–60 in the inspector.
        /// </summary>
        [SerializeField, Range(5f, 60f)] private float _tipBlockHandlerCooldown = 10f;
        private TaskCoroutine _tipBlockHandlerTask;
        
        [SerializeField]
        private PlayableDirector _tipBlockHandlerDirector;

        /// <summary>
        /// Закрывает и открывает возможностт сменить лигу
        /// </summary>
        public void LockChangeLeague(bool isLock)
        {
            _slider.interactable = !isLock;
        }
        /// <summary>
        /// Принудительное обновление текущей лиги
        /// </summary>
        public void ForceUpdateLeague()
        {
            // Setting Slider.value raises onValueChanged only when the value actually changes, so
            // this reaches ChangeCurrentLeague through OnSliderValueChange only if the slider
            // showed a different index.
            _slider.value = _currentLeagueIndex;
        }
        
        private void Start()
        {
            if(_tipBlockHandlerTask == null)
            {
                // The task is created once but not started here; OnEnable runs before Start on the
                // first enable, so the tip loop first starts when Update ends a cooldown armed by
                // a league selection.
                _tipBlockHandlerTask = new TaskCoroutine(TipBlickHandlerCorutine);
            }
            
            // Removing a handler before adding it keeps it from being registered twice on these
            // events.
            _playButton.onClick.RemoveListener(OnPlayButtonClick);
            _playButton.onClick.AddListener(OnPlayButtonClick);

            _buyChipsButton.onClick.RemoveListener(OnBuyChipsButtonClick);
            _buyChipsButton.onClick.AddListener(OnBuyChipsButtonClick);

            _slider.onValueChanged.RemoveListener(OnSliderValueChange);
            _slider.onValueChanged.AddListener(OnSliderValueChange);

            _slider.minValue = 0;
            // Slider positions map one to one onto indices of LeagueModels.
            _slider.maxValue = LeaguesManager.Instance.LeagueModels.Count - 1;

            _lockedZoneSlider.minValue = _avaliableZoneSlider.minValue = 0;
            // The zone sliders share the main slider's range, so their handles line up with the
            // same league positions.
            _lockedZoneSlider.maxValue = _avaliableZoneSlider.maxValue = _slider.maxValue;

            //Устанавливаем колбек
            LobbyManager.Execute(() =>
            {
                LobbyManager.Instance.ChipsChanged -= OnChipsCountChanged;
                LobbyManager.Instance.ChipsChanged += OnChipsCountChanged;
            });

            //Инициализация
            LobbyManager.Execute(() =>
            {
                _maxLeagueIndex = LeaguesManager.Instance.GetMaxLeague();
                // This is read before ChangeMaxLeague, which re-selects _currentLeagueIndex and so
                // needs the manager's current league already in place.
                _currentLeagueIndex = LeaguesManager.Instance.GetIndexCurentLeague;
                ChangeMaxLeague(_maxLeagueIndex);
                ForceUpdateLeague();
            });

            LeaguesManager.Execute(() =>
            {
                LeaguesManager.Instance.OnLeagueChange += OnLeagueChanged;
            });
            
        }
        
        private void OnEnable()
        {
            SetActiveTipBlickHandler(true);
        }
        private void OnDisable()
        {
            SetActiveTipBlickHandler(false);
        }
        
        private void SetActiveTipBlickHandler(bool active)
        {
            
            if(active) 
            {
                if(_tipBlockHandlerTask != null)
                {
                    _tipBlockHandlerTask.Start();
                }
            }
            else
            {
                if(_tipBlockHandlerTask != null)
                {
                    _tipBlockHandlerTask.Stop();
                }
                
                // Besides stopping the loop, the timeline is rewound to zero and evaluated, so the
                // tip rests in its first-frame pose instead of freezing mid-animation.
                _tipBlockHandlerDirector.Stop();
                _tipBlockHandlerDirector.time = 0;
                _tipBlockHandlerDirector.Evaluate();
            }
        }

        private void Update()
        {
            // Unscaled time keeps the cooldown running when Time.timeScale changes. Example: a
            // selection at 12.0 s with the default 0.4 s cooldown ends changing on the first frame
            // after 12.4 s, unless another selection moves the deadline first.
            if (_timeNextGetRooms > 0 && Time.unscaledTime > _timeNextGetRooms)
            {
                LeaguesManager.Instance.EndChangingLeague();
                _timeNextGetRooms = -1;
                SetActiveTipBlickHandler(true);
            }
        }
        private void OnDestroy()
        {
            _playButton.onClick.RemoveListener(OnPlayButtonClick);
            _slider.onValueChanged.RemoveListener(OnSliderValueChange);
            _buyChipsButton.onClick.RemoveListener(OnBuyChipsButtonClick);

            // The manager instances are touched only when they report that they are initialized.
            if (LobbyManager.IsInitialized)
                LobbyManager.Instance.ChipsChanged -= OnChipsCountChanged;
            if (LeaguesManager.IsInitialized)
                LeaguesManager.Instance.OnLeagueChange -= OnLeagueChanged;
        }
        private void OnLeagueChanged(LeagueModel obj)
        {
            // Changes raised before the manager completes initialization are ignored; otherwise
            // the slider moves to the manager's current league.
            if (LeaguesManager.IsCompleteItilialize)
            {
                _currentLeagueIndex = LeaguesManager.Instance.GetIndexCurentLeague;
                ForceUpdateLeague();
            }
        }

        private void OnChipsCountChanged(long chipsAmount)
        {
            // Chip changes can raise or lower the unlocked league; the zone visuals are redrawn
            // only when the index differs.
            var maxLeagueIndex = LeaguesManager.Instance.GetMaxLeague();
            if (_maxLeagueIndex != maxLeagueIndex)
            {
                ChangeMaxLeague(maxLeagueIndex);
            }
        }

        private void OnSliderValueChange(float arg0)
        {
            // The cast truncates, so a non-whole value such as 2.7 selects league 2.
            ChangeCurrentLeague((int)arg0);
        }

        private void OnPlayButtonClick()
        {
            _lobbyLeaguesHolderV2.QuickGameButtonClick();
        }
        
        private void OnBuyChipsButtonClick()
        {
            LobbyShowViewHandler.ShowShopActivity();
        }

        private void ChangeMaxLeague(int maxLeagueIndex)
        {
            var leaguesManager = LeaguesManager.Instance;
            var maxLeague = leaguesManager.LeagueModels.Count - 1;

            // The locked zone starts one position after the last unlocked league: with max index
            // 1, the locked handle sits at 2 and the available handle at 1.
            _lockedZoneSlider.value = maxLeagueIndex + 1;
            _avaliableZoneSlider.value = maxLeagueIndex;

            // A value of -1 means no league is unlocked, so the locked line is full and the
            // unlocked fills are empty.
            if (maxLeagueIndex == -1)
            {
                _lockedZoneLineFillImage.fillAmount = 1f;
                _unlockedZoneLineFillImage.fillAmount = _lockedZoneFillImage.fillAmount = 0;
            }
            else if (maxLeagueIndex == maxLeague)
            {
                _lockedZoneLineFillImage.fillAmount = 0f;
                _unlockedZoneLineFillImage.fillAmount = _lockedZoneFillImage.fillAmount = 1f;
            }
            else
            {
                // Example: with five leagues (maxLeague 4), maxLeagueIndex 1 and offset 0.1,
                // percent is 0.25. The locked line fill is Lerp(0.9, 0.1, 0.25) = 0.7 and the
                // unlocked fill is Lerp(0.1, 0.9, 0.25) = 0.3, so in this branch the two always
                // add up to one. A single league never divides by zero, because index 0 takes the
                // previous branch.
                var percent = (float)maxLeagueIndex / maxLeague;
                _lockedZoneLineFillImage.fillAmount = Mathf.Lerp(1f - _lockedZoneOffset, _lockedZoneOffset, percent);
                _unlockedZoneLineFillImage.fillAmount = _lockedZoneFillImage.fillAmount = Mathf.Lerp(_lockedZoneOffset, 1f - _lockedZoneOffset, percent);
            }

            // The lock marker stays visible unless every league is unlocked.
            _lockedObj.SetActive(!(maxLeagueIndex == maxLeague));
            // The new limit is stored before re-selecting the current league, so the CanPlay check
            // in ChangeCurrentLeague uses it.
            _maxLeagueIndex = maxLeagueIndex;

            ChangeCurrentLeague(_currentLeagueIndex);
        }
        
        private void ChangeCurrentLeague(int leagueIndex)
        {
            var leagueModels = LeaguesManager.Instance.LeagueModels;
            // The indexer throws if leagueIndex lies outside LeagueModels; values coming from the
            // slider stay within 0 to Count - 1 because of its range.
            var currentLeagueModel = leagueModels[leagueIndex];
            _betLabel.text = BigNumberToShortString.GetCompleteFormattedString(currentLeagueModel.Bet.ToString());
            // The shown maximum win is 90% of the bet rounded down: a bet of 1000 shows +900
            // inside a size-52 tag, followed by "max.".
            _maxWinChips.text = string.Format("<size=52>+{0}</size> max.", BigNumberToShortString.GetCompleteFormattedString(Mathf.FloorToInt(currentLeagueModel.Bet * 0.9f).ToString()));

            // A league above the unlocked maximum can still be selected, but the view switches to
            // DontPlay; for example, max 2 with index 3.
            var canPlay = _maxLeagueIndex >= leagueIndex;
            _states.Activate(canPlay ? "CanPlay" : "DontPlay");

            var selectedRoom = LeaguesManager.Instance.LeagueModels[leagueIndex];
            LeaguesManager.Instance.LeagueChange(selectedRoom);
            // Each call pushes the deadline forward. Dragging across several leagues therefore
            // ends changing only once, one cooldown after the last move, and the tip animation
            // stays off meanwhile.
            _timeNextGetRooms = Time.unscaledTime + _timeNextGetRoomsCooldown;
            SetActiveTipBlickHandler(false);

            _currentLeagueIndex = leagueIndex;
        }

        private IEnumerator TipBlickHandlerCorutine()
        {
            // The loop runs until the task is stopped, replaying the tip timeline every
            // _tipBlockHandlerCooldown seconds.
            while (true)
            {
                _tipBlockHandlerDirector.Play();
                yield return TaskHelper.WaitTime(_tipBlockHandlerCooldown);
            }
        }
    }
}
