/*
 * Each frame, once the game model is ready or test data is on, compares the opponents in the table
 * data with a per-position cache and sends only changed values to the OpponentViewComponent
 * children. CreateMergeData creates the five-slot caches, wipes them on a hard merge or a change
 * in table size, and calls FindMergeData. FindMergeData walks room seats clockwise from the seat
 * after the local player and queues one MergeData per changed or empty position. ScheduleMergeData
 * then switches the TransformStates layout when the opponent count changes, passes each queued
 * entry to its component, and writes the entries the component accepts back into the caches. Model
 * callbacks keep a set of disconnected player ids that FindMergeData reads when it builds entries.
 */
namespace GameTableCore.Systems
{
    using Assets.GameMode;
    using Assets.Multiplayer;
    using Assets.Multiplayer.Social;
    using Assets.Scripts.GameTableCore.Components;
    using Assets.Scripts.GameTableUI.Helpers;
    using Assets.Scripts.Logs;
    using Assets.Scripts.PlayerData;
    using Assets.Scripts.Services;
    using GameTableCore.Inputs;
    using gameLogic.durak;
    using gameLogic.eventArgs;
    using model;
    using Newtonsoft.Json.Linq;
    using Zentenex.Architecture.BaseClasses;
    using Zentenex.Helper;
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.GameTableUI.Systems;
    using Assets.Multiplayer.EventArguments;
    using UnityEngine;

    /// <summary>
    /// Система которая  выводит игровые данные(карты и нал) оппонентов в соответствии с установленым количеством игроков и соотнесения физического places с id игрока
    /// </summary>
    public class OpponentsViewSystem : MonoBehaviour
    {
        /// <summary>
        /// Правила анимации перемещения карты с стола на руку
        /// </summary>
        public ProgramAnimation FromTableSlotAnimation;

        /// <summary>
        /// Правила анимаци перемещения к месту сброса карт
        /// </summary>
        [SerializeField]
        private ProgramAnimation _toTrash;

        /// <summary>
        /// Пул объектов которые мы можем дозаполнить данными затем обработать в методе для Update(потеря производительности из за выделения памяти новому List)
        /// </summary>
        private MergeDataPool<MergeData> _mergeDataPool;

        /// <summary>
        /// Логический кэш хранящий состояние игрока который показан на определенной позиции
        /// каждый индекс этого массива совпадает с определенным физическим местом на столе
        /// </summary>
        private Player[] _opponentsData;

        /// <summary>
        /// Логический кэш для проверки состояния флага готовности
        /// </summary>
        private bool[] _isReady;

        /// <summary>
        /// Имена уже созданных в виув зон игроков - кэш для проверки
        /// </summary>
        private List<string> _oppNames;

        /// <summary>
        /// Лоигческий кэш для проверки количества карт байда
        /// </summary>
        private int[] _opponentsCards;

        /// <summary>
        /// Кэширование графических данных оппонентов 
        /// </summary>
        private OpponentViewComponent[] _components;


        /// <summary>
        /// Компонент хранящий состоняи танблицы(режим игры 2/3/4/5/6 игроков какой формат мобильный или нет)
        /// </summary>
        private TransformStates _states;

        /// <summary>
        /// Логический кешь для проверки фигурирует ли сейчас тот или иной формат стола
        /// </summary>
        private int _currentPlayersCount;

        /// <summary>
        /// Текущее состояние игры
        /// </summary>
        private MultiplayerModel.MultiplayerGameState _state;

        /// <summary>
        /// Игрок над которым появилась иконка дисконекта(возможно нелогическоуе представление)
        /// </summary>
        private bool[] _isDisconnected;

        /// <summary>
        /// Нелогический кэш со списком отключившихся игроков(может быть не ато1`ально тк отображает последненее положение между запросами)
        /// </summary>
        private HashSet<string> _disconnectedPlayers = new HashSet<string>();

        /// <summary>
        /// Покинул ли игру 
        /// </summary>
        private bool[] _leftRoom;

        /// <summary>
        /// Группы в котоыре входит игрок показанный на опредленом месте
        /// </summary>
        private List<int>[] _friendsGroups;

        /// <summary>
        /// Тулза позволяющая ограничить глубину вызовов общиъх обращений(повтороные подписки по кругу)
        /// </summary>
        private TableCallbacksInitializer _callbacksInitializer;

        /// <summary>
        /// Кэширование позиций по id в соотнесение с ролевым местом
        /// </summary>
        private Dictionary<int, int> _playerRoomToPosition;


        private void Awake()
        {
            // Inactive children are included; positionIndex in FindMergeData indexes this array,
            // with position 0 being the seat right after the local player.
            _components = GetComponentsInChildren<OpponentViewComponent>(true);
            _states = GetComponent<TransformStates>();
            // Zero means no layout has been applied yet, so on the first frame with a table of two
            // or more seats the count differs, the caches reset and a layout is applied.
            _currentPlayersCount = 0;
            // The initializer gets both the subscribe and the unsubscribe handler; Update calls
            // its Check every frame and leaves the timing of those calls to it.
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks,
                                                                  RemoveCallbacks);
        }

        private void Update()
        {
            // Nothing is shown until the multiplayer model is ready, unless the table runs on test
            // data; then no callbacks are added and leaver checks stay false.
            if (!GameLogicSelector.IsModelInitialized && !GameTableSystem.Instance.IsTestData)
            {
                return;
            }

            _callbacksInitializer.Check();
            
            // The order matters: CreateMergeData creates _mergeDataPool, which ScheduleMergeData
            // reads, and it detects a new table size by comparing with _currentPlayersCount before
            // ScheduleMergeData overwrites that count; swapping the two calls would skip the cache
            // reset for the new layout.
            CreateMergeData();
            ScheduleMergeData();
        }

        private void AddCallbacks()
        {
            // Subscriptions are made only against an initialized model; each handler only edits
            // _disconnectedPlayers, which FindMergeData reads on later frames.
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.AddCallback("PlayerDisconnected", OnOpponentDisconnected, false);
                GameLogicSelector.Model.AddCallback("PlayerContinueGame", OnOpponentContinueGame, false);
                GameLogicSelector.Model.AddCallback(CallbackType.PlayerLeaveTheGame, OnOpponentLeftGame, false);
                GameLogicSelector.Model.AddCallback("NewPlayerAddedToRoom", OnPlayerAddedToGame, false);
                GameLogicSelector.Model.AddCallback("FinishedPlayerLeave", OnFinishedPlayerLeaveGame, false);
            }
        }

        private void RemoveCallbacks()
        {
            // Detaches the same five handlers that AddCallbacks attached.
            if (GameLogicSelector.IsModelInitialized)
            {
                GameLogicSelector.Model.RemoveCallback("PlayerDisconnected", OnOpponentDisconnected);
                GameLogicSelector.Model.RemoveCallback("PlayerContinueGame", OnOpponentContinueGame);
                GameLogicSelector.Model.RemoveCallback(CallbackType.PlayerLeaveTheGame, OnOpponentLeftGame);
                GameLogicSelector.Model.RemoveCallback("NewPlayerAddedToRoom", OnPlayerAddedToGame);
                GameLogicSelector.Model.RemoveCallback("FinishedPlayerLeave", OnFinishedPlayerLeaveGame);
            }
        }

        /// <summary>
        ///  Подготовка данных на отображение пришедших ранее
        /// </summary>
        private void ScheduleMergeData()
        {
            // Если изменилось компоновка игрового стола устанавливаем её
            if (_currentPlayersCount != GameTableSystem.Instance.MaxPlayerCount - 1)
            {
                // The stored value is the number of opponents, one less than the table size; a
                // four-seat table stores 3.
                _currentPlayersCount = GameTableSystem.Instance.MaxPlayerCount - 1;
                var deviceAspect = Camera.main.GetAspectRatioName();
                // Tall 2:3 and 3:4 screens share one layout family named Ipad.
                if (deviceAspect == "2:3" || deviceAspect == "3:4")
                {
                    deviceAspect = "Ipad";
                }
                
                // Layout names join the opponent count and the aspect name, for example 3_Ipad on
                // a 3:4 screen at a four-seat table; when no such state exists, the plain count,
                // here 3, is used.
                var currentIndex = _states.GetStateIndexByName(_currentPlayersCount + "_" + deviceAspect);
                if (currentIndex >= 0)
                {
                    _states.SetActiveState(currentIndex);
                }
                else
                {
                    _states.SetActiveState(_currentPlayersCount.ToString());
                }
            }

            // Если список обновлений пуст то усхолим
            if (_mergeDataPool.Length <= 0)
            {
                // With nothing queued, the caches and _state keep their last applied values.
                return;
            }
            
            // The state is saved here and passed to every component; FindMergeData compares its
            // own read against this value, so a state change queues every occupied position once
            // more.
            _state = GameTableSystem.Instance.GameState;
            // The turn timeout is read once and shared by every entry in this pass.
            var timeOut = GameTableSystem.Instance.GetTurnTimeOut();
            

            for (int i = 0; i < _mergeDataPool.Length; i++)
            {
                MergeData item = _mergeDataPool.Pool[i];
                // Entries whose position has no component are dropped.
                if (item.PlayerIndex >= 0 && item.PlayerIndex < _components.Length)
                {
                    // Обновляем  виув на определенном physicalPlace,затем если обновление прошло сохраняем результатат в хэш
                    bool isUpdateTrue = _components[item.PlayerIndex].UpdateView(
                                    item.Data,
                                    item.IsReady,
                                    item.IsDisconnected,
                                    item.IsPlayerLeaver,
                                    _state,
                                    item.CardsCount,
                                    item.IsPlayerTimerActive,
                                    timeOut,
                                    item.NewTime,
                                    item.FriendsGroups);
                    // Caches change only when the component reports the update as applied; a
                    // rejected entry leaves the old values, so FindMergeData still sees a
                    // difference and queues the same position next frame.
                    if ( isUpdateTrue )
                    {
                        if (item.Data != null)
                        {
                            // IdPlayersEquals later compares the next frame's live player against
                            // the Clone result stored here.
                            _opponentsData[item.PlayerIndex] = item.Data.Clone();
                        }
                        else
                        {
                            // Empty seats are cached as null, so FindMergeData skips the timer
                            // read for that position.
                            _opponentsData[item.PlayerIndex] = null;
                        }
                        _isReady[item.PlayerIndex] = item.IsReady;
                        _opponentsCards[item.PlayerIndex] = item.CardsCount;
                        _isDisconnected[item.PlayerIndex] = item.IsDisconnected;
                        _friendsGroups[item.PlayerIndex] = item.FriendsGroups;
                        _leftRoom[item.PlayerIndex] = item.IsPlayerLeaver;
                    }
                }
            }
        }

        /// <summary>
        /// Создать пул игровых данных пришедших с сервера для отображения локально
        /// </summary>
        private void CreateMergeData()
        {
            // Пересоздаем кэш если он пуст
            if (_opponentsData == null)
            {
                // Each per-position cache has five slots, one per opponent position, enough for
                // the five opponents of a six-seat table.
                _opponentsData = new Player[5];
                _isReady = new bool[5];
            }

            // Пересоздаем кэшь данных отображения в данный кадр если он пуст
            if (_mergeDataPool == null)
            {
                // The pool also holds five entries. It is kept across frames so that no new list
                // is allocated each frame.
                _mergeDataPool = new MergeDataPool<MergeData>(5);
            }

            if (_playerRoomToPosition == null)
            {
                _playerRoomToPosition = new Dictionary<int, int>();
            }

            if (_oppNames == null)
            {
                _oppNames = new List<string>();
            }

            if (_opponentsCards == null)
            {
                _opponentsCards = new int[5];
            }

            if (_isDisconnected == null)
            {
                _isDisconnected = new bool[5];
            }

            if (_leftRoom == null)
            {
                _leftRoom = new bool[5];
            }

            if (_friendsGroups == null)
            {
                _friendsGroups = new List<int>[5];
            }

            // Очищаем пул отображения в данный кадр
            _mergeDataPool.Clear();

            // если меняет свое считывание индексации игроков то мы очищаем все данные для отображения
            if (GameTableSystem.Instance.IsHardMergeVisualDataToGameData || 
                _currentPlayersCount != GameTableSystem.Instance.MaxPlayerCount-1)
            {
                // Clearing the zone names makes FindMergeData create the hand zones again.
                // Emptying the player, ready, disconnect, leaver and group caches makes every
                // occupied position compare as changed, so all of them are queued this frame.
                _oppNames.Clear();
                _isDisconnected = new bool[5];
                _leftRoom = new bool[5];
                _friendsGroups = new List<int>[5];
                _opponentsData = new Player[5];
                _isReady = new bool[5];
                
                // и проставляем ново обновление в пул данных для отображения
                FindMergeData();
                // Both branches call FindMergeData; the return only keeps the reset path apart.
                return;
            }
            FindMergeData();
        }

        private void FindMergeData()
        {
            // With no players the pool stays empty, and ScheduleMergeData can only apply a layout
            // change.
            if (GameTableSystem.Instance.PlayersData.Count == 0)
            {
                return;
            }

            // The state is read once, so every position in this pass compares against the same
            // value.
            MultiplayerModel.MultiplayerGameState state = GameTableSystem.Instance.GameState;

            // If the local player is not in PlayersData, both indices stay zero, the walk below
            // ends at once and nothing is queued.
            int opponentIndex = 0;
            int myPlayerRoomIndex = 0;
            // The map is rebuilt on each pass, from RoomIndex to the index inside PlayersData; if
            // two players share a RoomIndex, the later list index wins.
            _playerRoomToPosition.Clear();
            // Set to -1 before the walk, so a failure in the first loop reports -1 as the
            // position.
            var positionIndex = -1;
            try
            {
                for (int i = 0; i < GameTableSystem.Instance.PlayersData.Count; i++)
                {
                    Player p = GameTableSystem.Instance.PlayersData[i];
                    
                    if (p == null)
                    {
                        // A null player ends the whole pass before any entry is queued, which
                        // leaves this frame's pool empty.
                        return;
                    }

                    //Проверка того что это мы чтобы у нас в руках были карты нашей роли
                    if (p.Id == PlayerDataStorage.PlayerId)
                    {
                        //Номер игрока со стула который мы видим в механизме стола;
                        opponentIndex = p.RoomIndex + 1;
                        //логический номер нашей позиции из модели
                        myPlayerRoomIndex = p.RoomIndex;
                    }
                    //Проставяем для обращения номер физической позиции;
                    _playerRoomToPosition[p.RoomIndex] = i;
                }
    
                // Проапдейтить все оппонентов
                positionIndex = 0;
                // Walks seats clockwise from the one after ours until it returns to our seat,
                // giving each opponent a position in seat order; with four seats and our RoomIndex
                // 2, seats 3, 0 and 1 get positions 0, 1 and 2.
                for (; opponentIndex != myPlayerRoomIndex;  opponentIndex++)
                {
                    //перемотать на начало круга если вылетели за круг
                    if (opponentIndex >= GameTableSystem.Instance.MaxPlayerCount)
                    {
                        // Wraps past the last seat; when ours is the last seat, for example
                        // RoomIndex 3 at four seats, the walk starts at 4 and wraps at once.
                        opponentIndex = 0;
                    }
                    
                    //Прервать цикл если вернулись в изходную точку
                    if (opponentIndex == myPlayerRoomIndex)
                    {
                        // Needed because the wrap can land straight on our seat: with RoomIndex 0
                        // at four seats the header checked 4, which wraps to 0 here.
                        break;
                    }
                    
                    // Убедиться в существовании места привязки(meaningfull запрос)
                    if (_playerRoomToPosition.ContainsKey(opponentIndex))
                    {
                        // Seats missing from the map go to the else branch and are shown empty.
                        Player currentOpponentPlayer = GameTableSystem.Instance.PlayersData[_playerRoomToPosition[opponentIndex]];
                        string currentOpponentPlayerHandZoneId;
                        // Each hand zone is created once per zone id, because _oppNames remembers
                        // the ids already created until a hard merge or layout change clears it.
                        if (currentOpponentPlayer.Zones.TryGetValue(DurakZoneName.PlayerHand, out currentOpponentPlayerHandZoneId) && 
                            !_oppNames.Contains(currentOpponentPlayerHandZoneId))
                        {
                            _oppNames.Add(currentOpponentPlayerHandZoneId);
                            // The zone is created on the component at this position, using the
                            // animation that moves cards from table slots into the hand.
                            _components[positionIndex].CreateZone(currentOpponentPlayerHandZoneId, FromTableSlotAnimation.name);
                        }

                        bool isReady = GameTableSystem.Instance.IsPlayerReady(currentOpponentPlayer.Id);
                        // The disconnect flag comes from the set kept by the model callbacks, not
                        // from the player data.
                        bool isDisconnect = _disconnectedPlayers.Contains(currentOpponentPlayer.Id);
                        
                        bool isLeaver = false;
                        if (GameLogicSelector.IsModelInitialized)
                        {
                            isLeaver = GameLogicSelector.Model.IsLeaver(currentOpponentPlayer.Id);
                        }

                        int cards = 0;
                        // Test tables name opponent zones by seat; real tables use the player id
                        // followed by the hand zone name.
                        string currentZone = GameTableSystem.Instance.IsTestData ? $"OpponentZone{currentOpponentPlayer.RoomIndex}" : $"{currentOpponentPlayer.Id}{DurakZoneName.PlayerHand}";
                        
                        // Cards are counted only when both card maps exist and have the same
                        // length; otherwise the count stays 0.
                        if (GameTableSystem.Instance.CardsToPlaces != null && 
                            CardsSystem.Instance.CardsToPlaces != null &&
                            GameTableSystem.Instance.CardsToPlaces.Length == CardsSystem.Instance.CardsToPlaces.Length)
                        {
                            for (int ci = 0; ci < GameTableSystem.Instance.CardsToPlaces.Length; ci++)
                            {
                                //проверка карты адресована ли этой зоне
                                if ((currentZone.Equals(CardsSystem.Instance.CardsToPlaces[ci]) &&
                                    currentZone.Equals(GameTableSystem.Instance.CardsToPlaces[ci])))
                                {
                                    // A slot counts only when the table data and CardsSystem both
                                    // place it in this zone; a slot the two maps disagree on is
                                    // not counted.
                                    cards++;
                                }
                            }
                        }

                        var isActive = GameTableSystem.Instance.IsPlayerTimerActive(currentOpponentPlayer.Id);
                        var continueFlag = false;
                        // Stays an empty list when the social model is not initialized.
                        List<int> friendsGroups = new List<int>();
                        if (InstanceBase<SocialModel>.IsInitialized)
                        {
                            friendsGroups = InstanceBase<SocialModel>.Instance
                                                                     .GetFriendsGroupsByPlayerId(
                                                                         currentOpponentPlayer.Id);
                        }

                        // Without a cached player the time stays 0 and continueFlag stays false;
                        // otherwise the component derives both from the TimeLeft cached at the
                        // last applied update.
                        double newTime = 0;
                        if (_opponentsData[positionIndex] != null)
                        {
                            newTime = _components[positionIndex].GetCurrentTime(_opponentsData[positionIndex].TimeLeft, out continueFlag);
                        }

                        // Any difference from the per-position cache queues an update: player id,
                        // name, timer or roles via IdPlayersEquals, readiness, game state, card
                        // count, timer activity, disconnect, leaver, friend groups, or the
                        // continue flag from the component.
                        if (!IdPlayersEquals(currentOpponentPlayer, _opponentsData[positionIndex]) ||
                            isReady != _isReady[positionIndex] ||
                            state != _state ||
                            _opponentsCards[positionIndex] != cards ||
                            (_components[positionIndex] as OpponentViewComponent).IsPlayerTimerActive != isActive ||
                            _isDisconnected[positionIndex] != isDisconnect ||
                            _leftRoom[positionIndex] != isLeaver ||
                            _friendsGroups[positionIndex] != friendsGroups ||
                            continueFlag)
                        {
                            MergeData toMerge = _mergeDataPool.GetNext();
                            // PlayerIndex is the screen position, not the RoomIndex;
                            // ScheduleMergeData uses it to pick the component and the cache slot.
                            toMerge.PlayerIndex = positionIndex;
                            toMerge.Data = currentOpponentPlayer;
                            toMerge.IsReady = isReady;
                            toMerge.IsPlayerTimerActive = isActive;
                            toMerge.CardsCount = cards;
                            toMerge.IsDisconnected = isDisconnect;
                            toMerge.IsPlayerLeaver = isLeaver;
                            toMerge.FriendsGroups = friendsGroups;
                            toMerge.NewTime = newTime;
                        }
                        //Записываем всю информацию для контроллеров.
                        ZonesOnTableSystem.Instance.SetNewPlayerId(currentOpponentPlayerHandZoneId);
                        // For every occupied seat on every pass, the hand zone id goes to the zone
                        // system, and to the trash system along with the _toTrash animation.
                        TrashSystem.Instance.SetMoveAnimation (currentOpponentPlayerHandZoneId, _toTrash);
                    }
                    else
                    {
                        // An empty seat is queued on every pass without checking the cache: no
                        // player, every flag false, and the timer set to the model's turn timeout.
                        MergeData toMerge = _mergeDataPool.GetNext();
                        toMerge.PlayerIndex = positionIndex;
                        toMerge.Data = null;
                        toMerge.IsReady = false;
                        toMerge.IsPlayerTimerActive = false;
                        toMerge.CardsCount = 0;
                        toMerge.IsDisconnected = false;
                        toMerge.FriendsGroups = null;
                        toMerge.IsPlayerLeaver = false;
                        toMerge.NewTime = GameLogicSelector.Model.GetTurnTimeout();
                    }

                    // Advances for empty and occupied seats alike, so positions stay in line with
                    // seat order.
                    positionIndex++;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the pass, but entries queued before it stay in the pool, and
                // ScheduleMergeData still applies them this frame.
                JObject playerRoomToPosition = new JObject();
                foreach (var item in _playerRoomToPosition)
                {
                    playerRoomToPosition.Add(item.Key.ToString(), item.Value);
                }
                // The report holds the walk indices, the seat map and state snapshots from other
                // systems, so the failing table layout can be rebuilt from it.
                JObject errorData = new JObject
                    {
                        { "exMessage", ex.Message },
                        { "exStackTrace", ex.StackTrace },
                        { "tableData", GameTableSystem.Instance.AllDataToJson() },
                        { "multiplayerState", GameTableSystem.Instance.GameState.ToString() },
                        { "multiplayerData", InstanceBase<MultiplayerModel>.Instance.GetDataState() },
                        { "playerIndex", positionIndex },
                        { "playerRoomIndex", myPlayerRoomIndex },
                        { "opponentIndex", opponentIndex },
                        { "maxPlayerCount", GameTableSystem.Instance.MaxPlayerCount },
                        { "roomToPosition", playerRoomToPosition },
                        { "serverTableInputData", ServerTableInput.GetDataInfo() },
                        { "resetData", ResetGameSystem.GetDataInfo() },
                        { "authData", AuthCheckSystem.GetDataInfo() },
                    };
                // Logged locally under a key, sent in full to the remote logger, and the exception
                // itself handed to GameRecorder.
                SyrinoLogger.LogError("opponent_system_find_merge_ex");
                InstanceBase<RemoteLogger>.Instance.LogMessage("opponent_system_find_merge_ex",
                    errorData.ToString(Newtonsoft.Json.Formatting.None), null);

                GameRecorder.SendLogForce(ex);
            }
        }

        /// <summary>
        /// Compares what the view shows rather than object identity: two nulls match, one null does
        /// not, otherwise Id, Name, TimeLeft within 0.1 and roles as an unordered group of equal
        /// size; 10.00 and 10.05 seconds match, while 10.0 and 10.2 do not.
        /// </summary>
        private bool IdPlayersEquals(Player left, Player right)
        {
            if (left == null && right == null)
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            // Equal counts plus every left role being found on the right make role order
            // irrelevant.
            bool rolesEquals = (left.Roles.Count == right.Roles.Count);
            foreach (var role in left.Roles)
            {
                rolesEquals &= right.Roles.Contains(role);
            }

            return left.Id == right.Id &&
                   left.Name == right.Name &&
                   Math.Abs(left.TimeLeft - right.TimeLeft) < 0.1 &&
                   rolesEquals;
        }

        /// <summary>
        /// Removing the id lets FindMergeData see the disconnect flag drop and queue that position
        /// again.
        /// </summary>
        private void OnOpponentContinueGame(EventArgs obj)
        {
            var p = (obj as StringDataEventArgs).Data;
            _disconnectedPlayers.Remove(p);
        }

        /// <summary>
        /// The id stays in the set until one of the other handlers removes it.
        /// </summary>
        private void OnOpponentDisconnected(EventArgs obj)
        {
            var p = (obj as StringDataEventArgs).Data;
            _disconnectedPlayers.Add(p);
        }
        
        /// <summary>
        /// A player who leaves loses the disconnect mark; the leaver state then comes from the
        /// model's IsLeaver check.
        /// </summary>
        private void OnOpponentLeftGame(EventArgs obj)
        {
            var p = (obj as StringDataEventArgs).Data;
            _disconnectedPlayers.Remove(p);
        }

        /// <summary>
        /// A player added to the room starts without a disconnect mark; events without a player
        /// change nothing.
        /// </summary>
        private void OnPlayerAddedToGame(EventArgs obj)
        {
            var event_ = (obj as NewPlayerAddedToRoomEventArgs);
            if (event_.Player != null)
            {
                _disconnectedPlayers.Remove(event_.Player.Id);
            }
        }
        
        /// <summary>
        /// Also clears the disconnect mark when a player who has finished leaves.
        /// </summary>
        private void OnFinishedPlayerLeaveGame(EventArgs obj)
        {
            var eventArgs = obj as StringDataEventArgs;
            _disconnectedPlayers.Remove(eventArgs.Data);
        }

        /// <summary>
        /// Данные пришедшие с сервера для обработки
        /// </summary>
        private class MergeData
        {
            /// <summary>
            /// Screen position index into _components and every per-position cache.
            /// </summary>
            public int PlayerIndex;
            public int CardsCount;
            /// <summary>
            /// Null marks an empty seat.
            /// </summary>
            public Player Data;
            public bool IsReady;
            public bool IsPlayerTimerActive;
            public bool IsDisconnected;
            public List<int> FriendsGroups;
            public bool IsPlayerLeaver;
            /// <summary>
            /// The timer value from the component's GetCurrentTime, or the model's turn timeout for
            /// an empty seat.
            /// </summary>
            public double NewTime;
        }
    }
}
