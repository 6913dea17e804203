/*
 * Merges three kinds of input into the shared table state held by GameTableSystem: the local
 * player's card drops, a single forced card-place correction from InputReceiverSystem, and zone
 * moves from the server queued in ServerTableInput. MergeData runs them in that order and then
 * recounts cards per place, so a later step can override a place set by an earlier one. All three
 * steps write CardsToPlaces and keep TableSubzonesCache, a two-slot array of card indexes per
 * table subzone, in step with it. Each step catches its own exceptions and logs a JSON snapshot of
 * table, multiplayer and auth state, so one failing step does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameMode;
using Zentenex.Architecture.BaseClasses;
using gameLogic.durak;
using model;
using Assets.Multiplayer;
using GameTableCore.Inputs;
using Assets.Multiplayer.Service;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.GameTableUI.Views;
using Assets.Scripts.GameTableUI.Systems;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.GameTableCore.TableDataStrategy;
using Assets.Scripts.Helpers.LunarDebugHelper;
using Assets.Scripts.Services;
using GameTableCore.Systems;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;
using UnityEngine;

namespace GameTableCore.MergeInputsStrategy
{
    /// <summary>
    /// The per-game bookkeeping (opponent hands and the next free card index) is static, so every
    /// instance shares it. It outlives any single instance and is cleared only by ResetData.
    /// </summary>
    internal class InputsMerger : IInputsMerger
    {
        /// <summary>
        /// Keyed by an opponent's hand zone name, one entry per other player with a hand zone. It
        /// is filled only while empty, in MergeServerData, so the set of opponents is fixed until
        /// ResetData clears it. Each list is created empty, with capacity set to the room's card
        /// count.
        /// </summary>
        private static Dictionary<string, List<int>>       _opponentsData;
        public static Dictionary<string, List<int>>        OpponentsData => _opponentsData;
        /// <summary>
        /// Highest card index known to be unused; -1 means none found yet. MergeServerData
        /// recomputes it, and then counts it down as it gives indexes to server cards it has not
        /// seen before.
        /// </summary>
        public static int                                  LastFreeIndex { get; set; }

        /// <summary>
        /// Gives MergeServerData the current room, whose CardsCount sizes the opponent lists.
        /// </summary>
        private ITableData _tableData;

        /// <summary>
        /// Static state starts empty here and is set back to the same values by ResetData.
        /// </summary>
        static InputsMerger()
        {
            LastFreeIndex = -1;
            _opponentsData = new Dictionary<string, List<int>>();
        }
        
        public InputsMerger(ITableData tableData)
        {
            _tableData = tableData;
        }

        /// <summary>
        /// Главный метод по мержу входных данных игры
        /// </summary>
        public void MergeData()
        {
            // A player drop first puts a card in a place and a subzone slot. The correction step
            // can then move it to the hand or the table, and server moves last, so the server has
            // the final word within one call.
            MergePlayerData();
            MergeCardsCorrection();     // он после мержа игрока т.к в нем переопределяем сложенные в игроке карты
            MergeServerData();
            
            // Rebuilt each frame from scratch: number of cards per zone name. A null entry, for a
            // card with no place, is skipped and not counted.
            GameTableSystem.Instance.CardsCountInPlaces.Clear();
            // CardsToPlaces is indexed by card index and holds a place name per card. Example: two
            // cards in "TableSubzone1" and one in the hand zone give the counts 2 and 1.
            foreach (var zoneName in GameTableSystem.Instance.CardsToPlaces)
            {
                if (zoneName == null)
                    continue;

                if (!GameTableSystem.Instance.CardsCountInPlaces.ContainsKey(zoneName))
                {
                    GameTableSystem.Instance.CardsCountInPlaces[zoneName] = 1;
                    continue;
                }

                GameTableSystem.Instance.CardsCountInPlaces[zoneName] += 1;
            }
        }

        #region MergePlayerData
        
        /// <summary>
        /// ложим карты в GameTableSystem.Instance.CardsInPlace, если выброшенный этот ход на стол.
        /// проверяем куда выкинул карту пользователь и если спец. зона то подтверждает действие 
        /// и она кладется в зону иначе она возвращается на ХЭНД пользователя
        /// </summary>
        private void MergePlayerData()
        {
            try
            {
                // PlayerDropData maps card index to the name of the place the card was dropped on.
                // With no drops the call does nothing and nothing is logged.
                if (PlayerInputSystem.PlayerDropData.Count <= 0) return;
                
                // Debug hook: when the flag is set it is cleared and a test exception is thrown,
                // so the catch and logging path below runs once.
                if (LunarInit.IsCardSystemExceptionText)
                {
                    LunarInit.IsCardSystemExceptionText = false;

                    throw new Exception("Test card system exception");
                }
                
                foreach (var playerDropData in PlayerInputSystem.PlayerDropData)
                {
                    // Set only when the card really lands in a table or zone slot. Only then is
                    // the move sent on through InputReceiverSystem.AddAction, so pseudo-places and
                    // bounced cards produce no action.
                    bool addTableCache = false;
                    
                    // Если указан ручной драг или возвращен в исходные - это обычное перетаскивание
                    if (playerDropData.Value == "playerDrag" || 
                        playerDropData.Value == "playerSelection" ||
                        ServerTableInput.CheckMoveForActionAccordance(GameTableSystem.Instance.PlayerHandZoneName, playerDropData.Value, playerDropData.Key))
                    {
                        // A drop on the generic table zone is resolved here to a concrete subzone.
                        // CardsToPlaces never keeps the plain Table name for a player card.
                        if (playerDropData.Value == DurakZoneName.Table)
                        {
                            // While a transfer is possible and its zone's appear timeout still
                            // lies ahead of unscaled time, a drop on the table is not taken as a
                            // new attack. The card goes back to the hand.
                            if (GameTableSystem.Instance.HaveTransfer() && GameTableSystem.Instance.TransferZoneAppearTimeout - Time.unscaledTime > 0)
                            {
                                GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                            }
                            else
                            {
                                // Null means every allowed subzone is taken and the limit from
                                // ZonesOnTableSystem is reached, so the card bounces back to the
                                // hand.
                                string subzoneName = GetFirstEmptySubzone();
                                if (string.IsNullOrEmpty(subzoneName))
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                                }
                                else
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = subzoneName;
                                    addTableCache = true;
                                    
                                    // isPlayerMove is true, so the card takes the first free slot
                                    // of the subzone rather than a position looked up in the
                                    // server's cache.
                                    AddCardToSubzonesCache(subzoneName, GameTableSystem.Instance.CardsName[playerDropData.Key], playerDropData.Key, true);
                                }
                            }
                        }
                        else
                        {
                            // Any other accepted target is used as given, including the
                            // pseudo-places "playerDrag" and "playerSelection". Those keep the
                            // card where the drag left it, are not cached and send no action.
                            GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = playerDropData.Value;
                            
                            if (playerDropData.Value != "playerDrag" && playerDropData.Value != "playerSelection")
                            {
                                addTableCache = true;
                                
                                AddCardToSubzonesCache(playerDropData.Value, GameTableSystem.Instance.CardsName[playerDropData.Key], playerDropData.Key, true);
                            }
                        }

                        if (addTableCache)
                        {
                            // The drop pair itself is sent, so a card dropped on the generic table
                            // is reported with the Table zone, not with the subzone picked above.
                            InputReceiverSystem.AddAction(playerDropData);
                        }
                    }
                    // Если это player - это может быть быстрый свайп и его надо обработать отдельно, предварительно проверить что он
                    // быстрый с помощью заданных настроек и что нажата нужная карта для свайпа
                    else if (playerDropData.Value.Equals("player") && 
                             PlayerInputSystem.TouchInfo != null && PlayerInputSystem.TouchInfo.Length > TouchInfoSystem.QuickSwipeBounds.Length && 
                             PlayerInputSystem.TouchInfo.Time > TouchInfoSystem.QuickSwipeBounds.MinTime && PlayerInputSystem.TouchInfo.Time < TouchInfoSystem.QuickSwipeBounds.MaxTime && 
                             Mathf.Abs(PlayerInputSystem.TouchInfo.Angle) < TouchInfoSystem.QuickSwipeBounds.Angle)
                    {
                        // Roles come from the game model for the local player id. The branch below
                        // relies only on the first role in the list.
                        global::model.Player player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
                        
                        // Если знаем роли игрока - работаем со всей логикой квик скролла
                        if (player.Roles != null && player.Roles.Count > 0)
                        {
                            string role = player.Roles[0];
                            
                            // Пока можем обрабатывать свайпы вверх только для атакующих и подкидывающих - потом добавим
                            if ( (role == RoleType.Attacker || role == RoleType.ThrowUp) && 
                                 ServerTableInput.CheckMoveForActionAccordance(GameTableSystem.Instance.PlayerHandZoneName, DurakZoneName.Table, playerDropData.Key))
                            {
                                string subzoneName = GetFirstEmptySubzone();
                                if (string.IsNullOrEmpty(subzoneName))
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                                }
                                else
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = subzoneName;
                                    AddCardToSubzonesCache(subzoneName, GameTableSystem.Instance.CardsName[playerDropData.Key], playerDropData.Key, true);
                                    // Unlike the action built from the drop pair, this one is
                                    // built by hand, because the drop target was the player
                                    // pseudo-zone. It reports the move as a move to the Table
                                    // zone.
                                    InputReceiverSystem.AddAction(new KeyValuePair<int, string>( playerDropData.Key, DurakZoneName.Table));
                                }
                            }
                            // Обрабатываем бой
                            else if(role == RoleType.Defender)
                            {
                                // A positive swipe angle is read as a swipe to the right, and zero
                                // or a negative angle as a swipe to the left. This sets the order
                                // in which GetSubzoneForQuickSwipe scans the subzones.
                                string swipeDirection = PlayerInputSystem.TouchInfo.Angle > 0 ? "Right" : "Left";

                                SubzoneData subzone = GetSubzoneForQuickSwipe(swipeDirection, playerDropData.Key);
                                if (string.IsNullOrEmpty(subzone.SubzoneName))
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                                }
                                else
                                {
                                    GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = subzone.SubzoneName;
                                    AddCardToSubzonesCache(subzone.SubzoneName, GameTableSystem.Instance.CardsName[playerDropData.Key], playerDropData.Key, true);
                                    // When the chosen subzone was not yet on the table (a
                                    // transfer), the server is sent the Table zone. When it covers
                                    // a card already on the table, the exact subzone name is sent.
                                    InputReceiverSystem.AddAction(new KeyValuePair<int, string>(playerDropData.Key, subzone.IsTransfer ? DurakZoneName.Table : subzone.SubzoneName));
                                }
                            }
                            // Для всех остальных текущих ролей удаляем из список quick swipe
                            else
                            {
                                GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                            }
                        } 
                        // Если роли не инициализированы ставим в исходный 
                        else
                        {
                            GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                        }
                    }
                    else
                    {
                        // Any drop that passes none of the checks above, including a slow or
                        // off-angle swipe, goes back to the hand.
                        GameTableSystem.Instance.CardsToPlaces[playerDropData.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                    }
                }
            }
            catch (Exception e)
            {
                JObject playerDropDataJson = new JObject();

                // Stays -1 if there were no drops. Otherwise it ends as the key of the last drop
                // in iteration order, and only that card is returned to the hand after the log is
                // built.
                int id = -1;
                foreach (var playerDropData in PlayerInputSystem.PlayerDropData)
                {
                    id = playerDropData.Key;
                    
                    playerDropDataJson.Add(playerDropData.Key.ToString(), playerDropData.Value);
                }
                
                // The table snapshot is taken before the card is moved back below, so the log
                // shows the state at the moment of failure.
                JObject logObject = new JObject
                {
                    {"exMessage",               e.Message},
                    {"exStackTrace",            e.StackTrace},
                    {"tableData",               GameTableSystem.Instance.AllDataToJson()},
                    {"multiplayerState",        GameTableSystem.Instance.GameState.ToString()},
                    {"multiplayerData",         InstanceBase<MultiplayerModel>.Instance.GetDataState()},
                    {"serverTableInputData",    ServerTableInput.GetDataInfo()},
                    {"resetData",               ResetGameSystem.GetDataInfo()},
                    {"playerDropData",          playerDropDataJson},
                    {"authData",                AuthCheckSystem.GetDataInfo()}
                };

                if (id > -1)
                {
                    GameTableSystem.Instance.CardsToPlaces[id] = GameTableSystem.Instance.PlayerHandZoneName;
                }
                
                SyrinoLogger.LogError("merge_player_data_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("merge_player_data_ex", logObject.ToString(Newtonsoft.Json.Formatting.None)); 
                GameRecorder.SendLogForce(e);
            }
        }

        #endregion

        #region MergeCardsCorrection

        private void MergeCardsCorrection()
        {
            try
            {
                if (InputReceiverSystem.CardPlaceCorrection.HasValue)
                {
                    // At most one correction is handled per call. It is read but not cleared here,
                    // so whatever sets CardPlaceCorrection decides when it stops.
                    var cardPlaceCorrection = InputReceiverSystem.CardPlaceCorrection.Value;
                    // Только 2 сценария, когда карту насильно перемещаем: возвращение в руку и возвращение на стол        
                    if (cardPlaceCorrection.NewPlace == GameTableSystem.Instance.PlayerHandZoneName)
                    {
                        // The card's old place is read from CardsToPlaces before it is
                        // overwritten. The remove call ignores a null place and any name that is
                        // not a cached subzone.
                        RemoveCardFromSubzonesCache(GameTableSystem.Instance.CardsToPlaces[cardPlaceCorrection.CardIndex], cardPlaceCorrection.CardIndex);
                        GameTableSystem.Instance.CardsToPlaces[cardPlaceCorrection.CardIndex] = GameTableSystem.Instance.PlayerHandZoneName;
                    }
                    else if (cardPlaceCorrection.NewPlace == DurakZoneName.Table)
                    {
                        // Удаляем из предыдущей зоны
                        RemoveCardFromSubzonesCache(GameTableSystem.Instance.CardsToPlaces[cardPlaceCorrection.CardIndex], cardPlaceCorrection.CardIndex);
                                                
                        // Ищем свободный слот на столе
                        foreach (var cachedSubzoneData in ServerTableInput.SubzonesDataCache)
                        {
                            if (cachedSubzoneData.Value.Elements.Count != 0)
                                continue;
                            
                            // If no server subzone is empty, nothing is assigned here.
                            // CardsToPlaces keeps the old place even though the card was just
                            // taken out of that subzone's cache.
                            GameTableSystem.Instance.CardsToPlaces[cardPlaceCorrection.CardIndex] = cachedSubzoneData.Key;

                            // isPlayerMove is true, so the card takes the first free slot of the
                            // subzone. A server-side lookup is not needed because that subzone's
                            // elements are empty.
                            AddCardToSubzonesCache(cachedSubzoneData.Key, GameTableSystem.Instance.CardsName[cardPlaceCorrection.CardIndex], cardPlaceCorrection.CardIndex, true);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                JObject logObject = new JObject
                {
                    {"exMessage",               e.Message},
                    {"exStackTrace",            e.StackTrace},
                    {"tableData",               GameTableSystem.Instance.AllDataToJson()},
                    {"multiplayerState",        GameTableSystem.Instance.GameState.ToString()},
                    {"serverTableInputData",    ServerTableInput.GetDataInfo()},
                    {"resetData",               ResetGameSystem.GetDataInfo()},
                    {"authData",                AuthCheckSystem.GetDataInfo()}
                };


                // The correction is added to the log only when one is pending, so the log shows
                // which card and target place were involved.
                if (InputReceiverSystem.CardPlaceCorrection.HasValue)
                {
                    JObject relocationInfo = new JObject
                    {
                        {"cardIndex",           InputReceiverSystem.CardPlaceCorrection.Value.CardIndex},
                        {"newZone",             InputReceiverSystem.CardPlaceCorrection.Value.NewPlace}
                    };
                    
                    logObject.Add("cardRelocationInfo", relocationInfo);
                }
                
                SyrinoLogger.LogError("merge_cards_correction_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("merge_cards_correction_ex", logObject.ToString(Newtonsoft.Json.Formatting.None)); 
                GameRecorder.SendLogForce(e);
            }
        }
        
        #endregion
        
        #region MergeServerData

        private void MergeServerData()
        {
            try
            {
                // When there is no server data, or the client is still waiting for continue-game
                // data, nothing is consumed. The queued ZonesData stays for a later call.
                if (ServerTableInput.ZonesData == null || ServerTableInput.ZonesData.Count <= 0 || AuthCheckSystem.IsWaitingForContinueGameData) return;
                
                // Scans from the top index down for the highest card index that is still unused or
                // in the deck. Example: with 36 slots where 35 and 34 hold places and 33 is null,
                // LastFreeIndex becomes 33. If none is found, the old value is kept.
                for (var i = GameTableSystem.Instance.CardsToPlaces.Length - 1; i >= 0; i--)
                {
                    if (GameTableSystem.Instance.CardsToPlaces[i] == null || GameTableSystem.Instance.CardsToPlaces[i] == DurakZoneName.Deck)
                    {
                        LastFreeIndex = i;
                        break;
                    }
                }

                // Filled once per game, skipping the local player and any player without a hand
                // zone. The opponent's hand zone name becomes the key.
                if (OpponentsData.Count == 0)
                {
                    foreach (global::model.Player pl in GameLogicSelector.Model.GetAllPlayers())
                    {
                        if (pl.Id.Equals(PlayerDataStorage.PlayerId) || pl.Zones.Count <= 0 ||
                            !pl.Zones.ContainsKey(DurakZoneName.PlayerHand)) continue;

                        OpponentsData.Add(pl.Zones.Get(DurakZoneName.PlayerHand), new List<int>(_tableData.CurrentRoom.CardsCount));
                    }
                }

                foreach (ServerTableInput.ZoneData zoneData in ServerTableInput.ZonesData)
                {
                    // Moves with no cards are skipped entirely, so an empty move neither clears
                    // nor fills a subzone.
                    if (zoneData.Cards.Count <= 0) continue;

                    // A returning move sends a card back to the local hand. Only its first card is
                    // handled, and a card that has no known index is ignored.
                    if (zoneData.IsReturning)
                    {
                        if (zoneData.Cards.Count == 0)
                            continue;

                        if (GameTableSystem.Instance.CardsIndexes.TryGetValue(zoneData.Cards[0].ToString(), out int cardIndex))
                        {
                            // Удаляем из кэша столов
                            foreach (var subzoneCache in GameTableSystem.Instance.TableSubzonesCache)
                            {
                                // A subzone holds the card if either of its two slots has its
                                // index. Only the first matching subzone is cleared.
                                if (subzoneCache.Value[0] != cardIndex && subzoneCache.Value[1] != cardIndex) continue;
                                
                                RemoveCardFromSubzonesCache(subzoneCache.Key, cardIndex);
                                break;
                            }
                            
                            // Устанавливаем как на исходный
                            GameTableSystem.Instance.CardsToPlaces[cardIndex] = GameTableSystem.Instance.PlayerHandZoneName;
                        }
                    }
                    else
                    {
                        string toName = zoneData.ZoneToName;
                        string fromName = zoneData.ZoneFromName;
                    
                        List<Element> cards = zoneData.Cards;
                        foreach (Element card in cards)
                        {
                            // Cards are matched by their string form. A card seen for the first
                            // time takes LastFreeIndex, which then moves down by one. Example:
                            // with LastFreeIndex 33, two new cards get 33 and 32, leaving 31.
                            if (!GameTableSystem.Instance.CardsIndexes.TryGetValue(card.ToString(), out int find))
                            {
                                find = LastFreeIndex;
                                LastFreeIndex -= 1;
                                GameTableSystem.Instance.CardsIndexes[card.ToString()] = find;
                            }

                            GameTableSystem.Instance.CardsToPlaces[find] = toName;
                            // CardsName is stored with the place so later steps, such as the trump
                            // check in the quick swipe, can read this card's element by index.
                            GameTableSystem.Instance.CardsName[find] = card;

                            if (zoneData.IsTableSubzoneFrom)
                            {
                                // The table caches are updated only for table subzones. A card
                                // leaving a subzone has its slot freed before it is placed in the
                                // target subzone.
                                RemoveCardFromSubzonesCache(fromName, find);
                            }

                            if (zoneData.IsTableSubzoneTo)
                            {
                                // Without isPlayerMove the slot comes from the card's position in
                                // the server's element list for that subzone.
                                AddCardToSubzonesCache(toName, card, find);
                            }
                        }
                    }
                }
                
                // Cleared only after every move has merged. If an exception is thrown, the queue
                // is kept, and the catch block logs it and does not clear it.
                ServerTableInput.ZonesData.Clear();
            }
            catch (Exception e)
            {
                JObject zonesObject = new JObject();
                // Each queued move is logged with its from and to zones, its card count and its
                // elements, keyed by its position in the queue.
                for (int i = 0; i < ServerTableInput.ZonesData.Count; i++)
                {
                    ServerTableInput.ZoneData data = ServerTableInput.ZonesData[i];
                    JObject dataObject = new JObject
                    {
                        {"cardsCount",      data.CardsCount},
                        {"zoneFromName",    data.ZoneFromName},
                        {"zoneToName",      data.ZoneToName},
                        {"elements",        JsonParser.GetJArray(data.Cards)}
                    };
                    
                    zonesObject.Add(i.ToString(), dataObject);
                }
                
                JObject logObject = new JObject
                {
                    {"exMessage",               e.Message},
                    {"exStackTrace",            e.StackTrace},
                    {"tableData",               GameTableSystem.Instance.AllDataToJson()},
                    {"multiplayerState",        GameTableSystem.Instance.GameState.ToString()},
                    {"multiplayerData",         InstanceBase<MultiplayerModel>.Instance.GetDataState()},
                    {"zonesData",               zonesObject},
                    {"serverTableInputData",    ServerTableInput.GetDataInfo()},
                    {"resetData",               ResetGameSystem.GetDataInfo()},
                    {"authData",                AuthCheckSystem.GetDataInfo()}
                };
                
                SyrinoLogger.LogError("merge_server_data_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("merge_server_data_ex", logObject.ToString(Newtonsoft.Json.Formatting.None)); 
                GameRecorder.SendLogForce(e);
            }
        }
        
        #endregion

        public void ResetData()
        {
            // Needed between games because LastFreeIndex and the opponent map are static and would
            // otherwise carry over to the next game.
            LastFreeIndex = -1;
            _opponentsData.Clear();
        }


        #region TableSubzonesCacheMethods

        /// <summary>
        /// Кэшируем структуру стола в целях совместимости с квик-свайпом
        /// </summary>
        /// <param name="zone">Зона на столе</param>
        /// <param name="card">Карта, которая установлена в эту зону</param>
        /// <param name="cardIndex">Индекс карты</param>
        private void AddCardToSubzonesCache(string zone, Element card, int cardIndex, bool isPlayerMove = false)
        {
            // Slot 0 or 1 of the subzone's two-slot array, or -1 until one is found.
            int cardPosition = -1;

            try
            {
                if (!GameTableSystem.Instance.TableSubzonesCache.ContainsKey(zone))
                {
                    // A new subzone starts with both slots empty. The entry is created before any
                    // check, so it stays in the cache even if the method returns early below.
                    GameTableSystem.Instance.TableSubzonesCache.Add(zone, new[] { -1, -1 });
                }
                
                // isPlayerMove chooses how the slot is found. For a server move it is the card's
                // index in the server's element list. For a local move it is the first slot still
                // at -1.
                if (!isPlayerMove)
                {
                    if (!ServerTableInput.SubzonesDataCache.ContainsKey(zone))
                    {
                        SyrinoLogger.LogError($"Zone didn't found in SubzonesDataCache; Card: {card.ToString()}; Zone {zone}");
                        return;
                    }
                    
                    // В кэше с зонами с сервера ищем нужную карту, чтобы понять на какую позицию установить индекс текущей карты
                    for (int i = 0; i < ServerTableInput.SubzonesDataCache[zone].Elements.Count; i++)
                    {
                        Element subzoneCard = ServerTableInput.SubzonesDataCache[zone].Elements[i];

                        // Matched with Element.Equals. A card missing from the server's list
                        // leaves cardPosition at -1.
                        if (!subzoneCard.Equals(card))
                            continue;

                        cardPosition = i;
                        break;
                    }
                }
                else
                {
                    for (int i = 0; i < GameTableSystem.Instance.TableSubzonesCache[zone].Length; i++)
                    {
                        if (GameTableSystem.Instance.TableSubzonesCache[zone][i] != -1)
                            continue;

                        cardPosition = i;
                        break;
                    }
                }

                // No slot found: the server does not list the card in this subzone, or both local
                // slots are full. The error is logged and the cache is not written.
                if (cardPosition == -1)
                {
                    SyrinoLogger.LogError($"Card didn't found in SubzonesDataCache; Card: {card.ToString()}; Zone {zone}");
                    return;
                }
                
                // Если карта уже находилась в другой зоне на столе, то в первую очередь удаляем из той зоны
                if (!isPlayerMove &&
                    GameTableSystem.Instance.TableSubzonesCache[zone][cardPosition] != -1 &&
                    GameTableSystem.Instance.TableSubzonesCache[zone][cardPosition] != cardIndex)
                {
                    int anotherCardIndex = GameTableSystem.Instance.TableSubzonesCache[zone][cardPosition];
                    Element find = GameTableSystem.Instance.CardsName[anotherCardIndex];

                    string subzoneName = null;
                    // The outer loop does not stop at a match, so if the index shows up in more
                    // than one subzone, the last one in dictionary order is used.
                    foreach (var subzoneCache in GameTableSystem.Instance.TableSubzonesCache)
                    {
                        for (int i = 0; i < subzoneCache.Value.Length; i++)
                        {
                            if (subzoneCache.Value[i] == cardIndex)
                            {
                                subzoneName = subzoneCache.Key;
                                break;
                            }
                        }
                    }

                    if (subzoneName != null)
                    {
                        SyrinoLogger.LogErrorFormat("Trying to change card {0} from subzone {1} to subzone {2}", find.ToString(), zone, subzoneName);
                        GameTableSystem.Instance.TableSubzonesCache[subzoneName][cardPosition] = anotherCardIndex;
                        GameTableSystem.Instance.CardsToPlaces[anotherCardIndex] = subzoneName;
                    }
                }

                // The slot is written even when the displaced card found no subzone above, so its
                // index is then overwritten.
                GameTableSystem.Instance.TableSubzonesCache[zone][cardPosition] = cardIndex;
            }
            catch (Exception e)
            {
                JObject logObject = new JObject
                {
                    {"exMessage",               e.Message},
                    {"exStackTrace",            e.StackTrace},
                    {"zone",                    zone},
                    {"card",                    card.ToString()},
                    {"cardIndex",               cardIndex.ToString()},
                    {"isPlayerMove",            isPlayerMove.ToString()},
                    {"multiplayerState",        GameTableSystem.Instance.GameState.ToString()},
                    {"tableData",               GameTableSystem.Instance.AllDataToJson()},
                    {"multiplayerData",         InstanceBase<MultiplayerModel>.Instance.GetDataState()},
                    {"serverTableInputData",    ServerTableInput.GetDataInfo()},
                    {"resetData",               ResetGameSystem.GetDataInfo()},
                    {"authData",                AuthCheckSystem.GetDataInfo()}
                };

                // The queued server moves are logged only for server moves, since local moves do
                // not read them.
                if (!isPlayerMove)
                {
                    JObject zonesObject = new JObject();
                    for (int i = 0; i < ServerTableInput.ZonesData.Count; i++)
                    {
                        ServerTableInput.ZoneData data = ServerTableInput.ZonesData[i];
                        JObject dataObject = new JObject
                        {
                            {"cardsCount",      data.CardsCount},
                            {"zoneFromName",    data.ZoneFromName},
                            {"zoneToName",      data.ZoneToName},
                            {"elements",        JsonParser.GetJArray(data.Cards)}
                        };
                        
                        zonesObject.Add(i.ToString(), dataObject);
                    }
                    
                    logObject.Add("zonesData", zonesObject);
                }
                
                SyrinoLogger.LogError("add_card_to_subzones_cache_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("add_card_to_subzones_cache_ex", logObject.ToString(Newtonsoft.Json.Formatting.None)); 
                GameRecorder.SendLogForce(e);
            }
        }

        /// <summary>
        /// A null zone or one not in the cache is ignored. Only the first slot holding the index is
        /// cleared. A subzone left with both slots empty is removed, so the cache's Count equals
        /// the number of occupied subzones.
        /// </summary>
        private void RemoveCardFromSubzonesCache(string zone, int cardIndex)
        {
            if (zone != null && GameTableSystem.Instance.TableSubzonesCache.ContainsKey(zone))
            {
                for (int i = 0; i < GameTableSystem.Instance.TableSubzonesCache[zone].Length; i++)
                {
                    var currentCardIndex = GameTableSystem.Instance.TableSubzonesCache[zone][i];
                    if (cardIndex != currentCardIndex)
                        continue;
                    
                    GameTableSystem.Instance.TableSubzonesCache[zone][i] = -1;

                    if (GameTableSystem.Instance.TableSubzonesCache[zone].All(ci => ci == -1))
                    {
                        GameTableSystem.Instance.TableSubzonesCache.Remove(zone);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Relies on the cache holding subzones "TableSubzone1" up to "TableSubzoneN" with no gaps.
        /// The newest one, named after the count, is reused while its first slot is empty;
        /// otherwise the next number is returned.
        /// </summary>
        private string GetFirstEmptySubzone()
        {
            var subzones = GameTableSystem.Instance.TableSubzonesCache;
            if (subzones.Count == 0)
            {
                // An empty table always starts at the first subzone.
                return "TableSubzone1";
            }

            // Example: cache holds subzones 1 and 2, so the candidate is "TableSubzone2". If its
            // slot 0 is taken, the result is "TableSubzone3", or null when 3 exceeds
            // GetMaxSubzonesOnTable.
            int newIndex = subzones.Count;
            string newSubzoneName = "TableSubzone" + newIndex;
            
            if (!subzones.ContainsKey(newSubzoneName))
            {
                // If the candidate name is missing, the cache is listed as card names per slot
                // ("-1" for empty) for the error log.
                string subzonesLogString = string.Empty;
                foreach (var subzone in subzones)
                {
                    subzonesLogString += $"Subzone: {subzone.Key}; cards: 0: {(subzone.Value[0] == -1 ? "-1" : GameTableSystem.Instance.CardsName[subzone.Value[0]].ToString())}; 1: {(subzone.Value[1] == -1 ? "-1" : GameTableSystem.Instance.CardsName[subzone.Value[1]].ToString())}";
                }
                
                // Если по какой-то причине запихиваем карту на невалидный стол - логгим это действие
                SyrinoLogger.LogErrorFormat("Subzone {0} didn't found; Cache state: {1}", newSubzoneName, subzonesLogString);
            }

            // Если предыдущий стол занят нужно проверить, а елси новый стол - 1
            if (subzones[newSubzoneName][0] != -1)
            {
                newIndex++;
                
                // Если новый индекс превышает допустимый - кладем в руку
                if (newIndex > ZonesOnTableSystem.Instance.GetMaxSubzonesOnTable())
                {
                    return null;
                }
                
                newSubzoneName = "TableSubzone" + newIndex;
            }
            
            return newSubzoneName;
        }

        private SubzoneData GetSubzoneForQuickSwipe(string direction, int cardIndex)
        {
            // В первую очередь ищем по козырю, во вторую по масти, в остальных случаях - стандартная логика
            string fiestSubzoneName = string.Empty;
            // The second-choice subzone takes the first allowed non-trump subzone found, or a new
            // subzone that a transfer would open.
            string secondSubzoneName = string.Empty;
            // The card being swiped. Its element is compared with the elements of the player's
            // allowed actions.
            Element card = GameTableSystem.Instance.CardsName[cardIndex];
            
            // Проверяем достуность помещения карты на стол - по доступным действиям игрока
            bool isTransfer = ServerTableInput.PlayerActions.Any(actionDescription => 
                actionDescription != null && actionDescription.ZoneTo == DurakZoneName.Table && card.Equals(actionDescription.ElementToMove));
            
            // When a transfer is allowed, one more subzone is counted, so the scan below can reach
            // the next, not yet cached subzone number.
            int subzonesCount = GameTableSystem.Instance.TableSubzonesCache.Count + (isTransfer ? 1 : 0);
                
            // More than three subzones gives two passes: first the subzones from 4 upward, then 1
            // to 3. Otherwise a single pass checks 1 up to the subzone count, at most 3.
            int minSubzonesToCheckLimit = subzonesCount > 3 ? 2 : 1;
            bool isTransferSubzone = false;
            for (int minSubzonesCount = minSubzonesToCheckLimit; minSubzonesCount > 0; minSubzonesCount--)
            {
                int startSubzoneIndex = 0;
                int endSubzoneIndex = 0;
                int step = 1;
                Func<int, bool> loopCondition = null;
                
                // Left scans the numbers up, Right scans them down. Example with five subzones and
                // Right: the first pass checks 5 then 4, the second checks 3, 2, 1.
                if (direction == "Left")
                {
                    step = 1;
                    
                    if (minSubzonesCount == 2)
                    {
                        startSubzoneIndex = 4;
                        endSubzoneIndex = subzonesCount;
                    }
                    // В случае, если меньше трех столов, то и заполнять нужно их с 1ого, в остальных случаях проверять первые три, вторые приоритетнее первых
                    else if (minSubzonesCount == 1)
                    {
                        startSubzoneIndex = 1;
                        endSubzoneIndex = Math.Min(3, subzonesCount);
                    }
                    
                    loopCondition = (i) => i <= endSubzoneIndex;
                }
                else if (direction == "Right")
                {
                    step = -1;
                    
                    if (minSubzonesCount == 2)
                    {
                        startSubzoneIndex = subzonesCount;
                        endSubzoneIndex = 4;
                    }
                    else if(minSubzonesCount == 1)
                    {
                        startSubzoneIndex = Math.Min(3, subzonesCount);
                        endSubzoneIndex = 1;
                    }
                    
                    loopCondition = (i) => i >= endSubzoneIndex;
                }
                
                // Any direction other than "Left" or "Right" leaves loopCondition null. The caller
                // only passes these two.
                for (int i = startSubzoneIndex; loopCondition(i); i += step)
                {
                    string subzone = "TableSubzone" + i;
                                                        
                    if (GameTableSystem.Instance.TableSubzonesCache.ContainsKey(subzone))
                    {
                        // Ищем стол, где еще не атаковали, только одну карту положил
                        // Если нашли проверяем разрешено ли такое движение
                        if (GameTableSystem.Instance.TableSubzonesCache[subzone][0] != -1 && GameTableSystem.Instance.TableSubzonesCache[subzone][1] == -1 && 
                            ServerTableInput.CheckMoveForActionAccordance(GameTableSystem.Instance.PlayerHandZoneName, subzone, cardIndex))
                        {
                            // Если разрешено смотрим подходит ли масть карты, которая находится в столе
                            int bottomCardIndex = GameTableSystem.Instance.TableSubzonesCache[subzone][0];
                            // The card in slot 0 is the one to be covered. Its suit is compared
                            // with the game's trump, read from the model.
                            Element bottomCard = GameTableSystem.Instance.CardsName[bottomCardIndex];

                            bool isTrump = bottomCard.Parameters["Suit"] == GameLogicSelector.Model.Trump;
                    
                            if (isTrump)
                            {
                                // A coverable subzone whose lower card is trump wins at once and
                                // ends both passes.
                                fiestSubzoneName = subzone;
                                break;
                            }

                            if (string.IsNullOrEmpty(secondSubzoneName))
                            {
                                secondSubzoneName = subzone;
                            }
                        }
                    }
                    else if (isTransfer)
                    {
                        // A number not yet in the cache, reached while a transfer is allowed, is
                        // taken as the place for the transfer. It ends the current pass but may
                        // replace a second choice found earlier.
                        isTransferSubzone = true;
                        secondSubzoneName = subzone;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(fiestSubzoneName))
                {
                    break;
                }
            }

            // The trump match wins, then the second choice. An empty name tells the caller to
            // return the card to the hand.
            return new SubzoneData(!string.IsNullOrEmpty(fiestSubzoneName) ? fiestSubzoneName : secondSubzoneName, isTransferSubzone);
        }
        
        /// <summary>
        /// Result of the quick-swipe search. SubzoneName is empty when nothing fits. IsTransfer is
        /// true only when the name is a subzone not yet on the table, reached through a transfer.
        /// </summary>
        private struct SubzoneData
        {
            public SubzoneData(string subzoneName, bool isTransfer) : this()
            {
                SubzoneName = subzoneName;
                IsTransfer = isTransfer;
            }
            
            public string SubzoneName { get; private set; }
            public bool IsTransfer { get; private set; }
        }
        
        #endregion

    }
}
