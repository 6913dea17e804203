/*
 * Experience bar that animates XP gained at the table. AddExp syncs the level from the local
 * player when the bar is hidden, draws the current values, adds the gain to the pending amount and
 * shows the bar. ShowComplite spawns a flying XP box that moves from below the screen centre to
 * the bar. When the box arrives, Update moves pending XP into the bar at _speed per second,
 * raising the level each time the bar fills, until nothing is pending. ExpUpEnd hides the bar
 * again.
 */
using Assets.Multiplayer;
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.ReadyComplite;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Messages.SystemMessages
{
    public class LevelBar : View<ModelView>
    {
        private const string SpawnContent = "TableCanvas/Front/durak";

        [SerializeField] private GameObject _moveExp;
        [SerializeField] private Transform _moveExpToPosition;
        [SerializeField] private LevelNext _levelNext;
        
        [BindProperty(typeof(Text), "LevelValue", "text", "", true)]
        private string PlayerLevelLabel
        {
            get => GetPropertyValue(() => PlayerLevelLabel);
            set => OnPropertyChanged(() => PlayerLevelLabel, value);
        }

        [BindProperty(typeof(Text), "CurrentXP", "text", "", true)]
        private string CurrentXPLabel
        {
            get => GetPropertyValue(() => CurrentXPLabel);
            set => OnPropertyChanged(() => CurrentXPLabel, value);
        }

        /// <summary>
        /// The local player, resolved once MultiplayerModel is available. Its Level is read when
        /// the bar opens.
        /// </summary>
        private Player _player;

        private float _expToNextLevel;
        private float _currentExp;
        private int _indexLevel;

        private float _moveTo;
        private float _speed;
        /// <summary>
        /// _speed is set so that one full level fills in this many seconds. Example: 500 XP to the
        /// next level gives a speed of 50 XP per second, so 10 s per level.
        /// </summary>
        private const float CountMaxStep = 10;

        private bool _expUp;
        private bool _isShow;
        private Animator _animator;
        [BindUnityObject("XpBar")]
        private Slider _expSlider;

        private void ExpUpEnd()
        {
            Show(false);
        }

        private void ShowComplite()
        {
            _animator.SetBool("ExpUp", true);

            var contentTransform = (RectTransform) GameObject.Find(SpawnContent).transform;
            UserBetViewBox component = Instantiate(_moveExp, contentTransform).GetComponent<UserBetViewBox>();
            // The pending amount is shown without decimals, so 35.6 becomes "36".
            component.SetValue(_moveTo.ToString("F0"));
            // The start point is the screen centre projected into the content rect, then moved 200
            // units down.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(contentTransform, new Vector2(Screen.width, Screen.height) / 2f, Camera.current, out Vector3 position);
            position.y -= 200;
            // Filling in Update begins only when this arrival callback sets _expUp.
            component.Init(400, () =>
            {
                _expUp = true;
            }, 
                position, _moveExpToPosition.position);
            component.Run();
        }

        public override void Start()
        {
            base.Start();
            _animator = GetComponent<Animator>();
            InstanceBase<MultiplayerModel>.Execute(() =>
            {
                _player = InstanceBase<MultiplayerModel>.Instance.GetPlayerById(PlayerDataStorage.PlayerId);
            });
        }

        public void Show(bool active)
        {
            _animator.SetBool("Show", active);
            _isShow = active;
        }

        private void UpdateToActualValues()
        {
            // The level label is synced with the player's real level, but _currentExp is not
            // touched here.
            _indexLevel = _player.Level;
            PlayerLevelLabel = _indexLevel.ToString();
            _speed = _expToNextLevel / CountMaxStep;
        }

        private void UpdateLevel()
        {
            _indexLevel++;
            PlayerLevelLabel = _indexLevel.ToString();
            _currentExp = 0;
            _speed = _expToNextLevel / CountMaxStep;
        }

        public void AddExp(float exp)
        {
            // While the bar is already shown, a gain only adds to the pending amount, so the level
            // in progress is kept.
            if (!_isShow)
            {
                UpdateToActualValues();
            }

            UpdateDraw();

            _moveTo += exp;
            if (!_isShow)
            {
                Show(true);
            }
        }

        public override void Update()
        {
            if (!_expUp)
            {
                return;
            }

            // The step is capped by what is left, so _moveTo never goes below zero. Example: speed
            // 50, a 0.02 s frame and 30 pending give a step of 1.
            var step = Mathf.Min(_moveTo, _speed * Time.deltaTime);

            _currentExp += step;
            _moveTo -= step;

            // Approximately ends the fill even when a small float remainder is left.
            if (Mathf.Approximately(_moveTo, 0))
            {
                _animator.SetBool("ExpUp", false);
                _expUp = false;
            }
            else if(_currentExp >= _expToNextLevel)
            {
                // The bar is full while XP is still pending, so the level rises by one and the bar
                // restarts from zero.
                UpdateLevel();
            }
            
            UpdateDraw();
        }

        private void UpdateDraw()
        {
            CurrentXPLabel = $"{_currentExp}/{_expToNextLevel}";
            // Fill ratio: 250 of 500 gives 0.5.
            _expSlider.value = _currentExp / _expToNextLevel;
        }
    }
}
