/*
 * Table header that shows the bank or bet amount, the player's chip count, the room's card count
 * and game-kind icons. Start subscribes to three TableUISystem observables and OnDestroy detaches
 * them. A bank-state change picks a label and then clears, resets, animates or sets the amount.
 * Text reaches the TextMeshPro children named CurrentBank and MoneyText through bound properties.
 */
using System.Collections;
using System.Linq.Expressions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.GameTable;
using GameTableUI.Systems;
using model;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Table.Activity
{
	class TableHeaderView : View<ModelView>
	{
		private const string BetLocKey = "TABLE_HEADER_BET_TEXT";
		private const string BankLocKey = "TABLE_HEADER_BANK_TEXT";
		[SerializeField] Text _cardsCountLabel;
		[SerializeField] Image _throwingGameKindImage;
		[SerializeField] Image _transferGameKindImage;
		[SerializeField] Text _betTextLabel;
		/// <summary>
		/// Last amount shown in the bank, used as the starting point of the next count-up.
		/// </summary>
		private int _bankMoney;
        private Animator _animator;

        public Transform MoneyTextTransform { get; private set; }

		[BindProperty(typeof(TextMeshProUGUI), "CurrentBank")]
		public string BankMoney
		{
			get { return this.GetPropertyValue(() => BankMoney); }
			set { this.OnPropertyChanged(() => BankMoney, value); }
		}

		[BindProperty(typeof(TextMeshProUGUI), "MoneyText")]
		string CurrentMoney
		{
			get { return this.GetPropertyValue(() => CurrentMoney); }
			set { this.OnPropertyChanged(() => CurrentMoney, value); }
		}

		[BindProperty(typeof(TextMeshProUGUI), "CurrentBank", "color")]
		Color BankMoneyColor
		{
			get { return this.GetPropertyValue(() => BankMoneyColor); }
			set { this.OnPropertyChanged(() => BankMoneyColor, value); }
		}

		/// <summary>
		/// Write-only switch that shows or hides the bank text by changing only the alpha of its
		/// bound color.
		/// </summary>
		public bool MoneyActive
		{
			set
			{
				var current = BankMoneyColor;
				current.a = value ? 1.0f : 0f;
				BankMoneyColor = current;
			}
		}

		public override void Awake()
		{
			base.Awake();

			if(this.transform == null)
				return;

		    this._animator = this.GetComponent<Animator>();
            MoneyTextTransform = this.transform.FindChildDeep("CurrentBank");
        }

		public override void Start()
		{
			if(TableUISystem.Instance != null)
			{
				TableUISystem.Instance.BankState.Bind(OnChangeBankState);
				TableUISystem.Instance.GameChips.Bind(OnChipsChanged);
				TableUISystem.Instance.GameState.Bind(OnGameStateChanged);
			}
		}

		private void OnDestroy()
		{
			if(TableUISystem.Instance != null)
			{
				TableUISystem.Instance.BankState.DetachAction(OnChangeBankState);
				TableUISystem.Instance.GameChips.DetachAction(OnChipsChanged);
				TableUISystem.Instance.GameState.DetachAction(OnGameStateChanged);
			}
		}

		void OnChangeBankState(UIBankState chipsState)
		{
				switch(chipsState)
				{
					case UIBankState.Empty:
						this.BankMoney = string.Empty;
						break;
					case UIBankState.EmptyBank:
						this._betTextLabel.text = ResourcesService.Translate(BankLocKey);
						this.StartAddBank();
						break;
					case UIBankState.Bank:
						var room = PlayerDataStorage.CurrentRoom;
						// The target bank is the bet times the expected player count, e.g. bet 100
						// with 4 players counts up to 400.
						this.BankAddMoney(room.Bet * room.PlayersExpected);
						break;
					case UIBankState.Bet:
						this._betTextLabel.text = ResourcesService.Translate(BetLocKey);
						this.SetBankMoney(PlayerDataStorage.CurrentRoom.Bet.ToString());
						break;
				}
		}

	    private void SetBankMoney(string money)
	    {
	        this.BankMoney = string.Format("{0}", money.GetCompleteFormattedString());
	    }

		private void BankAddMoney(int money)
		{

            // The count-up starts from _bankMoney, so right after EmptyBank it begins at 0.
            this.StartCoroutine(BankAddMoneyCorutine(this._bankMoney, money));
		}

		private void StartAddBank()
		{
			this._bankMoney = 0;
            this.SetBankMoney("0");

			// Stays true while the bank waits for money. The count-up coroutine clears it when it
			// finishes.
			this._animator.SetBool("BankRedyGetMoney", true);
		}

	    private IEnumerator BankAddMoneyCorutine(int current, int nextMoney)
		{
	        float timer = 0;
            this.SetBankMoney(current.ToString());
	        // Adding deltaTime/1.5 each frame makes the count-up last about 1.5 seconds. For
	        // example, going from 0 to 400, the display shows 200 at about 0.75 s, with the int
	        // cast truncating fractions.
	        while (timer < 1)
	        {
                yield return null;
	            timer += Time.deltaTime / 1.5f;
	            this._bankMoney = (int)Mathf.Lerp(current, nextMoney, timer);
                this.SetBankMoney(this._bankMoney.ToString());
			}
	        // Writing the target again makes the final figure exact before the animator flag is
	        // cleared.
	        this._bankMoney = nextMoney;
            this.SetBankMoney(this._bankMoney.ToString());
			this._animator.SetBool("BankRedyGetMoney", false);
		}

		private void OnChipsChanged(long i)
		{
			this.CurrentMoney = i.ToString().GetCompleteFormattedString();
		}

		private void OnGameStateChanged(UIGameState gameState)
		{
            // Card count and game-kind icons refresh only while waiting for other players, or on
            // any state change in a demonstration game.
            if (gameState == UIGameState.WaitingOtherPlayers || ScenesSharedData.IsDemonstrationGame)
			{
				this._cardsCountLabel.text = PlayerDataStorage.CurrentRoom.CardsCount.ToString();

				this._throwingGameKindImage.gameObject.SetActive(PlayerDataStorage.CurrentRoom.GameKind == GameKind.Throwing);
				this._transferGameKindImage.gameObject.SetActive(PlayerDataStorage.CurrentRoom.GameKind == GameKind.Transfer);
			}
		}
	}
}
