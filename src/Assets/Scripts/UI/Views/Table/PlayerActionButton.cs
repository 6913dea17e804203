using System;
using Assets.GameMode;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using GameTableUI.Systems;
using Zentenex.Modules.ResourcesUI;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using model;

namespace Assets.Scripts.UI.Views.Table
{
	public class PlayerActionButton : MonoBehaviour
	{
		[SerializeField]
		private ResourcesImage _background;
	    [SerializeField]
	    private CanvasGroup _canvasGroup;
	    [SerializeField]
	    private Animator _animator;
        [SerializeField]
        private TextMeshProUGUI _actionButtonText;
	    private bool _isClick;
	    private bool _needToAlram;

        private bool _isVisible;

	    private string _actionType;
	    public event Action<string> Clicked;

	    private bool _lastTypePass;

        private int _lockVisible;

        public int LockVisible
        {
	        get
	        {
		        return _lockVisible;
	        }
	        set
	        {
		        _lockVisible = Math.Max(value, 0);
                this.UpdateVisibility(this.IsVisible);
	        }
        }

	    private bool IsVisible
	    {
	        get
	        {
	            var canDrop = PlayerInputSystem.PlayerCanDropData;
                return ActionType != null && LockVisible == 0 && canDrop != null && (canDrop.Count == 0 || (canDrop.Count == 1 && canDrop.ContainsKey(-1)));
	        }
	    }

		public string ActionType
		{
			get { return _actionType; }
			set
			{
				_actionType = value;
                this.UpdateVisibility(this.IsVisible);
				if (_actionType != null)
				{
                    var newValue = value.ToUpper();
				    if (newValue == "PASS")
				    {
				        _lastTypePass = ServerTableInput.IsAllCardsBeatedOnTable();
				        newValue += _lastTypePass ? "_1" : "_2";
				    }
                    this.UpdateText(newValue);
                }

			}
		}

	    public void Update()
	    {
			if(TableUISystem.Instance == null || !TableUISystem.Instance.IsActive || !GameLogicSelector.IsModelInitialized || (_actionType == null && !_isVisible))
				return;

	        if (_actionType == "Pass" && !_isClick && CardsSystem.IsCardDontMove &&
	            !GameTableSystem.Instance.IsTableEmpty())
	        {
	            var pass = ServerTableInput.IsAllCardsBeatedOnTable();
	            if (_lastTypePass != pass)
	            {
	                _lastTypePass = pass;
	                this.UpdateText($"PASS_{(_lastTypePass ? '1' : '2')}");
	            }
	        }

            if (_isVisible != this.IsVisible)
            {
	            this.UpdateVisibility(this.IsVisible);
            }

            // Сообщаем игроку, что у него закончилось время хода.
		    var player = GameLogicSelector.IsModelInitialized ? GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId) : null;
		    var normalizedTime = GameLogicSelector.IsModelInitialized && player != null ? player.TimeLeft / GameLogicSelector.Model.GetTurnTimeout() : 0f;
	        var needToAlram = normalizedTime > 0 && normalizedTime < 0.5f; // так не придется включать и выключать тряску каждый кадр когда меняется значение рамера
            if (needToAlram != _needToAlram)
	        {
	            _needToAlram = needToAlram;
                if (!needToAlram)
				{
					var sounSender = GetComponent<SoundSender>();
					if (sounSender != null)
						sounSender.StopAllSoundByName("Alarm");
				}
                else
				{
					if (_isVisible)
						_animator.SetTrigger("Alarm");
#if UNITY_IOS || UNITY_ANDROID
					Handheld.Vibrate();
#endif
				}
	        }
	    }

	    private void UpdateText(string key)
	    {
			_background.UpdateValue(key);
			_actionButtonText.text = ResourcesService.Translate(key);
	    }

	    private void UpdateVisibility(bool value)
	    {
	        if (!value)
	        {
				ResetAnimatorTrigers();
	            this._animator.SetBool("Visible", false);
	            _isVisible = false;
            }
	        else
	        {
				ResetAnimatorTrigers();
	            this._animator.SetBool("Visible", true);
                this._animator.SetTrigger("Normal");
                _isVisible = true;
            }
	    }

		private void ResetAnimatorTrigers()
		{
			_animator.ResetTrigger("Normal");
			_animator.ResetTrigger("Click");
			_animator.ResetTrigger("Pressed");
		}

		public void Hide()
		{
			this.ActionType = null;
			this._isClick = false;
		}

		[ContextMenu("Call")]
		public void OnClicked()
		{
			if (_isClick || _actionType == null)
				return;

			TableUISystem.Instance.ShowRoleStateHint.Set(false);
			if (Clicked != null)
			{
				var action = _actionType.ToUpper();
				if(action == "PASS")
					action = $"PASS_{(ServerTableInput.IsAllCardsBeatedOnTable() ? '1' : '2')}";
				Clicked(action);
			}


			_isClick = true;
			TableUISystem.Instance.ActionSelect(ActionType);
		}
	}
}
