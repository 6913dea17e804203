/*
 * Shows an invitation to join a room and sends the player's answer back to the server. Repaint
 * saves the room and inviter, fills the labels from the room and the stored chip balance, and
 * chooses what to show. If the player has fewer chips than the bet and the store is ready, a chip
 * pack offer replaces the answer buttons. Show subscribes to chip updates and purchases, and
 * hiding, removing or destroying the dialog unsubscribes. When a chip update covers the bet, the
 * invite is accepted automatically. Each answer is sent through MultiplayerController, raises
 * AnswerSent and closes the dialog, so Repaint must run before any answer.
 */
using static Assets.GameMode.GameLogicSelector;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Social;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Assets.Scripts.UI.SceneSwitcher;
using Zentenex.Architecture.BaseClasses;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom
{
    internal class AnswerInviteToRoomDialog : BaseUIView
    {
        #region LocKeys

        public const string TitleLocKey = "ANSWER_INVITE_TO_TABLE_DIALOG_TITLE";
        private const string EnoughChipsLocKey = "ANSWER_INVITE_TO_TABLE_ENOUGH_CHIPS";
        private const string NotEnoughChipsLocKey = "ANSWER_INVITE_TO_TABLE_NOT_ENOUGH_CHIPS";
        private const string LockerChipsLocKey = "ANSWER_INVITE_TO_TABLE_CANT_PLAY_TEXT";
        private const string LockerAlreadyInGameLocKey = "ANSWER_INVITE_TO_TABLE_IN_GAME"; 
        private const string PackPricePrefixLocKey = "ANSWER_INVITE_TO_TABLE_PRICE_PREFIX";

        #endregion

        #region Events

        /// <summary>
        /// Raised with the answer, the inviting player id and the room, only inside the
        /// MultiplayerController callback after the answer is sent, so it never fires when no room
        /// is set.
        /// </summary>
        public static event Action<InviteStatusServerValue, string, Room> AnswerSent;

        #endregion

        [Header("Colors")] 
        [SerializeField]
        private Color _enoughChipsBetColor = Color.white;
        [SerializeField]
        private Color _notEnoughChipsBetColor = Color.red;
        [SerializeField]
        private Color _enoughChipsLabelColor = Color.green;
        [SerializeField]
        private Color _notEnoughChipsLabelColor = Color.red;
    
        [SerializeField]
        private TextMeshProUGUI _chipsInfoLabel;
        [SerializeField]
        private Text _lockerLabel;
        [SerializeField]
        private GameObject _lockerObj;
        [SerializeField]
        private TextMeshProUGUI _playerNameLabel;
        [SerializeField]
        private Text _chipsLabel;
        [SerializeField]
        private Text _betLabel;
        [SerializeField]
        private Text _cardsCountLabel;
        [SerializeField]
        private Text _playerCountLabel;
        [SerializeField]
        private Image _throwingGameKindImage;
        [SerializeField]
        private Image _transferGameKindImage;
        [SerializeField]
        private TextMeshProUGUI _shopPackChipsCountLabel;
        [SerializeField]
        private TextMeshProUGUI _shopPackPriceLabel;
        [SerializeField]
        private GameObject _requiredChipsObj;
        [SerializeField]
        private Text _requiredChipsCountLabel;
        [SerializeField]
        private GameObject _shopPackObj;
        [SerializeField]
        private GameObject _loadingObj;
        [SerializeField]
        private GameObject _firstTwoAnswersContainer;
        [SerializeField]
        private GameObject _okObj;
        [SerializeField]
        private GameObject _enoughChipsIcon;
        [SerializeField]
        private GameObject _notEnoughChipsIcon;

        [Header("Buttons")]
        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Button _noButton;
        [SerializeField]        
        private Button _highBetButton;
        [SerializeField]        
        private Button _inviteByMyselfButton;
        [SerializeField]                
        private Button _laterButton;
        [SerializeField]                
        private Button _buyAndPlayButton;
        
        /// <summary>
        /// Saved by Repaint so the chip update handler can repaint with the same data and answers
        /// can name the room; all null before the first Repaint.
        /// </summary>
        private Room _room;
        private string _playerId;
        private string _playerName;
        
        /// <summary>
        /// Set only when chips are short, the store is initialized and the product lookup succeeds;
        /// otherwise null, and the buy button then does nothing.
        /// </summary>
        private Product _productToSell;
        
        private void Start()
        {            
            SubscribeOnUIEvents();
        }
        
        private void OnDestroy()
        {   
            UnsubscribeFromServerEvents(); 
            UnsubscribeFromUIEvents();
        }
        
        public override IEnumerator Show()
        {
            this.ExpandParent();
            
            // Removing before adding keeps repeated Show calls from registering the same handlers
            // twice.
            UnsubscribeFromServerEvents();
            SubscribeOnServerEvents();
            
            yield return base.Show();
        }

        public override IEnumerator Hide()
        {   
            // Only server subscriptions are dropped here; button listeners are added once in Start
            // and stay until OnDestroy.
            OnHide();
            
            return base.Hide();
        }

        public override IEnumerator Remove()
        {   
            OnHide();
            
            return base.Remove();
        }

        public void Repaint(Room room, string playerId, string playerName)
        {
            _room = room;
            _playerId = playerId;
            _playerName = playerName;
            
            // Equal counts are enough, e.g. bet 500 with 500 chips takes the enough branch.
            var enoughChips = _room.Bet <= PlayerDataStorage.Chips;
            // Being in a started game only shows the locker overlay; it does not change which
            // answer blocks are shown.
            var isPlayerInGame = InstanceBase<MultiplayerModel>.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted;

            _chipsLabel.text = PlayerDataStorage.Chips.ToString().GetCompleteFormattedString();
            _betLabel.text = _room.Bet.ToString().GetCompleteFormattedString();
            _cardsCountLabel.text = _room.CardsCount.ToString();
            _playerCountLabel.text = _room.PlayersExpected.ToString();            
            _playerNameLabel.text = $"{_playerName}";

            var iapReady = InstanceBase<IAPHelper>.IsCompleteItilialize;

            _lockerObj.SetActive(isPlayerInGame);
            // The shop offer needs both a shortfall and an initialized store.
            _requiredChipsObj.SetActive(!enoughChips && iapReady);
            _shopPackObj.SetActive(!enoughChips && iapReady);
            // The answer buttons stay visible when the store is not ready, so a player short of
            // chips can still decline or postpone.
            _firstTwoAnswersContainer.SetActive(enoughChips || !iapReady);
            _okObj.SetActive(enoughChips);
            _enoughChipsIcon.SetActive(enoughChips);
            _notEnoughChipsIcon.SetActive(!enoughChips);
            
            if(!enoughChips && iapReady)
            {
                // For example, bet 1000 with 300 chips gives 700, and the smallest chips pack with
                // at least 700 chips is offered.
                var requiredChipsCount = _room.Bet - PlayerDataStorage.Chips;
                var productToSellInfo = GetProductToSellInfo(requiredChipsCount);
                var productId = productToSellInfo.Key;
                var chipsCount = productToSellInfo.Value;
                
                _productToSell = InstanceBase<IAPHelper>.Instance.FindProductById(productId);
                
                if(_productToSell != null)
                {
                    _requiredChipsCountLabel.text = requiredChipsCount.ToString().GetCompleteFormattedString();
                        
                    var localizedPrice = IAPHelper.PriceByMask(_productToSell.metadata.localizedPrice);
                    _shopPackPriceLabel.text = string.Format("{0} {1}", 
                        ResourcesService.Translate(PackPricePrefixLocKey), localizedPrice);
                    
                    _shopPackChipsCountLabel.text = chipsCount.ToString();
                }
                else
                {
                    // When no product is found, the price, pack and required labels keep whatever
                    // text they had before.
                    FullLogs.LogError("AnswerInviteToRoomDialog_error", $"Cant't find store product to sell ({productId}).");
                }                
            }
            else
            {
                // The locker text is set only in this branch, i.e. when chips are enough or the
                // store is not ready.
                _productToSell = null;
                
                if(isPlayerInGame)
                {
                    _lockerLabel.text = ResourcesService.Translate(LockerAlreadyInGameLocKey);
                }
            }

            // Hides the spinner that OnProductBought turned on, so a repaint after a chip update
            // ends the waiting state.
            _loadingObj.SetActive(false);

            _chipsInfoLabel.text = ResourcesService.Translate(enoughChips ? EnoughChipsLocKey : NotEnoughChipsLocKey);
            _chipsInfoLabel.color = enoughChips ? _enoughChipsLabelColor : _notEnoughChipsLabelColor;
            
            _chipsLabel.color = enoughChips ? _enoughChipsBetColor : _notEnoughChipsBetColor;
            
            _throwingGameKindImage.gameObject.SetActive(_room.GameKind == GameKind.Throwing.ToString());
            _transferGameKindImage.gameObject.SetActive(_room.GameKind == GameKind.Transfer.ToString());
            
            // Expands the parent again one frame later, after the new texts and toggled objects
            // are in place.
            StartCoroutine(ExpandAsync());
        }

        private IEnumerator ExpandAsync()
        {
            // Waits a single frame before expanding.
            yield return null;
            
            this.ExpandParent();
        }

        private void SubscribeOnServerEvents()
        {
            InstanceBase<MultiplayerModel>.Execute(() =>
            {
                InstanceBase<MultiplayerModel>.Instance.AddCallback("UpdateChipsAmount", OnChipsAmountUpdated);
            });
            
            InstanceBase<IAPHelper>.Execute(() =>
            {
                InstanceBase<IAPHelper>.Instance.ProductBought += OnProductBought;
            });
        }
        
        private void UnsubscribeFromServerEvents()
        {
            // The IsInitialized checks are needed because this runs from Show before any
            // subscription and from OnDestroy, when the singletons may not exist.
            if(InstanceBase<MultiplayerModel>.IsInitialized)
            {
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("UpdateChipsAmount", OnChipsAmountUpdated);    
            }
            
            if(InstanceBase<IAPHelper>.IsInitialized)
            {
                InstanceBase<IAPHelper>.Instance.ProductBought -= OnProductBought;    
            }                
        }
        
        private void SubscribeOnUIEvents()
        {            
            _highBetButton.onClick.AddListener(OnHighBetButtonClick);
            _inviteByMyselfButton.onClick.AddListener(OnInviteByMyselfButtonClick);
            _laterButton.onClick.AddListener(OnLaterButtonClick);
            _noButton.onClick.AddListener(OnNoButtonClick);
            _okButton.onClick.AddListener(OnOkButtonClick);
            _buyAndPlayButton.onClick.AddListener(OnBuyAndPlayButtonClick);
        }
        
        private void UnsubscribeFromUIEvents()
        {
            _highBetButton.onClick.RemoveListener(OnHighBetButtonClick);
            _inviteByMyselfButton.onClick.RemoveListener(OnInviteByMyselfButtonClick);
            _laterButton.onClick.RemoveListener(OnLaterButtonClick);
            _noButton.onClick.RemoveListener(OnNoButtonClick);
            _okButton.onClick.RemoveListener(OnOkButtonClick);
            _buyAndPlayButton.onClick.RemoveListener(OnBuyAndPlayButtonClick);
        }
        
        private void OnHide()
        {
            UnsubscribeFromServerEvents();
        }

        private void OnProductBought(Product product)
        {
            // Only chip packs show the loading state; it stays on until the next Repaint.
            if(product.definition.id.Contains("chips"))
            {
                _loadingObj.SetActive(true);
            }
        }
        
        private void OnChipsAmountUpdated(EventArgs args)
        {
            // The cast assumes the UpdateChipsAmount callback always carries
            // UpdateChipsAmountEventArgs.
            var updateChipsAmountEventArgs = args as UpdateChipsAmountEventArgs;
            
            // The stored balance is overwritten first, so Repaint compares the bet against the new
            // amount.
            PlayerDataStorage.Chips = updateChipsAmountEventArgs.Chips;
            
            Repaint(_room, _playerId, _playerName);
            
            // If the new balance covers the bet, the invite is accepted at once, which also closes
            // the dialog.
            if(_room.Bet <= updateChipsAmountEventArgs.Chips)
            {
                OnOkButtonClick();    
            }
        }
        
        private void OnBuyAndPlayButtonClick()
        {
            // The buy button does nothing until a matching product was found in Repaint.
            if(InstanceBase<IAPHelper>.IsCompleteItilialize && _productToSell != null)
            {
                InstanceBase<IAPHelper>.Instance.StartPurchase(_productToSell);
            }
        }
        
        private void OnHighBetButtonClick()
        {
            HandleAnswerButtonClick(InviteStatusServerValue.bet);
        }
        
        private void OnInviteByMyselfButtonClick()
        {
            HandleAnswerButtonClick(InviteStatusServerValue.invite);
        }
        
        private void OnLaterButtonClick()
        {
            HandleAnswerButtonClick(InviteStatusServerValue.later);
        }
        
        private void OnNoButtonClick()
        {
            HandleAnswerButtonClick(InviteStatusServerValue.no);
        }

        private void OnOkButtonClick()
        {            
            // The ok answer is sent and the dialog closed before any scene change.
            HandleAnswerButtonClick(InviteStatusServerValue.ok);

            if(_room != null)
            {
                // From a game table, table and game data are reset, the lobby is loaded, the game
                // is exited, a copy of the room is stored in PlayerDataStorage.InviteRoom, and
                // SendInviteToRoomAnswer is called directly with ok as well.
                if(InstanceBase<SceneSwitcher>.Instance.CurrentScene != Scene.Lobby)
                {
                    global::GameTableCore.Systems.ResetGameSystem.Reset(global::GameTableCore.Systems.ResetGameSystem.ResetType.DataAndTable);
                    
                    InstanceBase<SceneSwitcher>.Instance.Switch(Scene.Lobby);
                    Controller.ExitFromGame(false);

                    PlayerDataStorage.InviteRoom = new Room(_room);

                    InstanceBase<MultiplayerController>.Instance.SendInviteToRoomAnswer(_playerId, _room.Id, InviteStatusServerValue.ok.ToString());
                }
                else
                {                    
                    // Already in the lobby, the room opens the same way as clicking its table in
                    // the lobby.
                    InstanceBase<LobbyManager>.Instance.OnLobbyTableClicked(_room);
                }
            }
            else
            {
                // With no room, only an error is logged remotely and to the console.
                InstanceBase<RemoteLogger>.Execute(() =>
                {                
                    InstanceBase<RemoteLogger>.Instance.LogMessage( "accept_room_invite_error", "An attempt to open null room");
                    Debug.LogError("An attempt to open null room");                
                });
            }
        }

        private void HandleAnswerButtonClick(InviteStatusServerValue answer)
        {            
            // The answer is sent before Close, while _room and _playerId are still set.
            SendAnswer(answer);

            Close();
        }

        private void SendAnswer(InviteStatusServerValue answer)
        {
            // Without a room nothing is sent and AnswerSent is not raised, but the caller still
            // closes the dialog.
            if(_room == null)
            {                
                FullLogs.LogError("AnswerInviteToRoom_SendAnswer_Error", "room is null");
                return;
            }
            
            InstanceBase<MultiplayerController>.Execute(() =>
            {
                InstanceBase<MultiplayerController>.Instance.SendInviteToRoomAnswer(_playerId, _room.Id, answer.ToString());
                AnswerSent?.Invoke(answer, _playerId, _room);
            });
        }

        /// <summary>
        /// Returns the store id and chip count of the smallest chips pack that covers the
        /// shortfall, or the largest pack if none does. If the store is not initialized, it returns
        /// (null, 0).
        /// </summary>
        private KeyValuePair<string, int> GetProductToSellInfo(long requiredChipsCount)
        {            
            if(!InstanceBase<IAPHelper>.IsCompleteItilialize)
            {
                return new KeyValuePair<string, int>(null, 0);
            }
            
            var store2chips = InstanceBase<IAPHelper>.Instance.GetIDToChipsCount();
    
            var chipsList = store2chips.ToList();
            // Only store ids containing "chips" are considered.
            chipsList = chipsList.Where(a => a.Key.Contains("chips")).ToList();
            // Ascending order makes the first match the smallest pack that is big enough. For
            // example, with packs of 500, 1000 and 5000, a need of 700 picks 1000 and a need of
            // 8000 falls through to 5000.
            chipsList.Sort((pair1, pair2) => pair1.Value.CompareTo(pair2.Value));

            for(var i = 0; i < chipsList.Count; ++i)
            {
                if(chipsList[i].Value >= requiredChipsCount)
                {
                    return chipsList[i];
                }
            }
    
            return chipsList.Last();
        }
        
        /// <summary>
        /// Pairs a button with the answer it sends, in a form Unity can serialize.
        /// </summary>
        [Serializable]
        private class AnswerButtonInfo
        {
            public Button button;
            public InviteStatusServerValue answer;
        }
    }
}
