/*
 * Holds the state of one game session and sits between the game rules object, the data store and
 * outside listeners. Incoming calls either pass straight to _game, _dataAccessLayer or
 * _moveElementHandler, or become named notifications that Callback sends to every listener
 * registered under a string key with AddCallback. Most operations return a promise, and several
 * build a Deferred whose continuation object receives that deferred (and often this model) and
 * settles it once the store or rules call finishes. State, the callback silence flag, the
 * missed-turn limit and the player counter are shared by these paths; State set to GameState.End
 * makes EndRoundAsync a no-op. The last methods let the dynamic runtime read, write and invoke
 * members by numeric key, falling back to the base class for any other key.
 */
using gameLogic;
using gameLogic.eventArgs;
using haxe.lang;
using haxe.root;
using logic;

namespace model
{
	public sealed class Model : HxObject
	{
		/// <summary>
		/// Current game state string; compared with GameState.End to decide whether rounds may
		/// still end, and set to it by Clear and EndGameAsync.
		/// </summary>
		protected string _gameState;

		/// <summary>
		/// Listener table: each key maps to the listeners in the order they were added. A key is
		/// present only while its list is non-empty, because RemoveCallback drops the key with its
		/// last listener.
		/// </summary>
		protected Dictionary<string, List<Action1<EventArgs>>> _callbacks;

		public int _playerTurnTimeout;

		public GameLogicFacade _game;

		public DataAccessLayer _dataAccessLayer;

		public MoveElementHandler _moveElementHandler;

		public ManualSetup _manualSetup;

		/// <summary>
		/// While true, Callback invokes no listeners and only settles its own promise.
		/// SetupGameAsync turns it on.
		/// </summary>
		public bool _isCallbackSilence;

		public int _maxPlayerTurnsMissed;

		/// <summary>
		/// Counts AddPlayerAsync calls since construction; the constructor starts it at 0.
		/// </summary>
		public int _playersCountInitially;

		/// <summary>
		/// Function run by PauseGameEndCheck with no arguments; it must be assigned before that
		/// call.
		/// </summary>
		public Function _pauseGameEndCheckAction;

		/// <summary>
		/// Last value passed to PlayerTurnTimeLeftAsync, false when that argument was empty; it
		/// keeps its value until the next such call.
		/// </summary>
		public bool _isNoPrizeCalculation;

		/// <summary>
		/// Builds an instance without running the initializer, so every field keeps its default
		/// until set through the field setters.
		/// </summary>
		public Model(EmptyObject empty)
		{
		}

		public Model(GameParameters parameters)
		{
			Model.__hx_ctor_model_Model(this, parameters);
		}

		/// <summary>
		/// Initialization order matters: the data layer must exist before AddGameData writes the
		/// bet, which is converted to a string and stored under "Bet" for parameters.GameId. The
		/// listener table is created before GameFactory.GetGame receives this model, so the game
		/// object finds it in place. The move handler is given a closure over Callback, the same
		/// key __hx_invokeField routes to Callback, so moves notify through the same listener
		/// table.
		/// </summary>
		public static void __hx_ctor_model_Model(Model __hx_this, GameParameters parameters)
		{
			__hx_this._manualSetup = new ManualSetup(__hx_this, parameters.GameId);
			__hx_this._dataAccessLayer = new DataAccessLayer();
			__hx_this._maxPlayerTurnsMissed = parameters.MaxPlayerTurnsMissed;
			__hx_this.AddGameData("Bet", Std.@string(parameters.BetAmount), parameters.GameId);
			__hx_this._callbacks = new Dictionary<string, List<Action1<EventArgs>>>();
			__hx_this._game = GameFactory.GetGame(__hx_this, parameters);
			__hx_this._moveElementHandler = new MoveElementHandler(__hx_this._dataAccessLayer, new Closure(__hx_this, "Callback", 1488475621));
			__hx_this._playersCountInitially = 0;
		}

		/// <summary>
		/// Function run by PauseGameEndCheck; readable and writable.
		/// </summary>
		public Function PauseGameEndCheckAction
		{
			get
			{
				return this._get_PauseGameEndCheckAction();
			}
			set
			{
				this._set_PauseGameEndCheckAction(value);
			}
		}

		/// <summary>
		/// Read-only here; written only by PlayerTurnTimeLeftAsync or the dynamic field setters.
		/// </summary>
		public bool IsNoPrizeCalculation
		{
			get
			{
				return this._get_IsNoPrizeCalculation();
			}
		}

		/// <summary>
		/// How many times AddPlayerAsync has been called, whether or not each store call succeeded.
		/// </summary>
		public int PlayersCountInitially
		{
			get
			{
				return this._get_PlayersCountInitially();
			}
		}

		/// <summary>
		/// Constant suffix "ActionDescription"; CompleteActionsSetupForPlayerAsync appends it to a
		/// player id to form that player's callback key.
		/// </summary>
		public string ActionDescriptionCallbackKey
		{
			get
			{
				return this._get_ActionDescriptionCallbackKey();
			}
		}

		/// <summary>
		/// Plain read and write of _gameState, with no checks or notification.
		/// </summary>
		public string State
		{
			get
			{
				return this._get_State();
			}
			set
			{
				this._set_State(value);
			}
		}

		public int MaxPlayerTurnsMissed
		{
			get
			{
				return this._get_MaxPlayerTurnsMissed();
			}
			set
			{
				this._set_MaxPlayerTurnsMissed(value);
			}
		}

		public int PlayerTurnTimeout
		{
			get
			{
				return this._get_PlayerTurnTimeout();
			}
			set
			{
				this._set_PlayerTurnTimeout(value);
			}
		}

		private int _get_PlayerTurnTimeout()
		{
			return this._playerTurnTimeout;
		}

		private int _set_PlayerTurnTimeout(int value)
		{
			return this._playerTurnTimeout = value;
		}

		private int _get_MaxPlayerTurnsMissed()
		{
			return this._maxPlayerTurnsMissed;
		}

		private int _set_MaxPlayerTurnsMissed(int value)
		{
			return this._maxPlayerTurnsMissed = value;
		}

		private string _get_State()
		{
			return this._gameState;
		}

		private string _set_State(string value)
		{
			return this._gameState = value;
		}

		private string _get_ActionDescriptionCallbackKey()
		{
			return "ActionDescription";
		}

		private int _get_PlayersCountInitially()
		{
			return this._playersCountInitially;
		}

		private bool _get_IsNoPrizeCalculation()
		{
			return this._isNoPrizeCalculation;
		}

		private Function _get_PauseGameEndCheckAction()
		{
			return this._pauseGameEndCheckAction;
		}

		private Function _set_PauseGameEndCheckAction(Function value)
		{
			return this._pauseGameEndCheckAction = value;
		}

		/// <summary>
		/// An empty isSingle counts as true. The first listener for a key is always stored,
		/// whatever isSingle says. Later listeners are added only when isSingle is false; otherwise
		/// they are ignored without error. Example: add A under "x", then B under "x" with an empty
		/// isSingle, and only A is called.
		/// </summary>
		public void AddCallback(string key, Action1<EventArgs> callback, Null<bool> isSingle)
		{
			bool flag = !isSingle.hasValue ? true : isSingle.value;
			if (!this._callbacks.ContainsKey(key))
			{
				List<Action1<EventArgs>> list = new List<Action1<EventArgs>>();
				list.Add(callback);
				this._callbacks.Set(key, list);
				return;
			}
			if (!flag)
			{
				this._callbacks.Get(key).Add(callback);
			}
		}

		/// <summary>
		/// A null callback removes every listener for the key. Otherwise one matching listener is
		/// removed, and the key is dropped when its list becomes empty. An unknown key does
		/// nothing.
		/// </summary>
		public void RemoveCallback(string key, Action1<EventArgs> callback)
		{
			if (this._callbacks.ContainsKey(key))
			{
				if (callback != null)
				{
					this._callbacks.Get(key).Remove(callback);
					if (this._callbacks.Get(key).Count == 0)
					{
						this._callbacks.Remove(key);
						return;
					}
				}
				else
				{
					this._callbacks.Remove(key);
				}
			}
		}

		/// <summary>
		/// Invokes every listener for the key in registration order, passing each the same event
		/// arguments, and collects the promises they return. When the key is unknown or silence is
		/// on, nothing is invoked, but the same all-then-continue path still runs on the empty
		/// list. The returned promise comes from a deferred that the continuation settles after all
		/// gathered promises finish.
		/// </summary>
		public Promise<bool> Callback(string key, EventArgs e)
		{
			Deferred<bool> deferred = new Deferred<bool>();
			List<Promise<EventArgs>> list = new List<Promise<EventArgs>>();
			if (this._callbacks.ContainsKey(key) && !this._isCallbackSilence)
			{
				ListIterator<Action1<EventArgs>> listIterator = this._callbacks.Get(key).iterator();
				while (listIterator.hasNext())
				{
					list.Add(listIterator.next().Invoke(e));
				}
			}
			Promise<object>.all<EventArgs>(list).then<bool>(new Model_Callback_115__Fun(deferred));
			return deferred.promise();
		}

		public void AddGameData(string key, string value, string gameId)
		{
			this._dataAccessLayer.AddGameData(key, value, gameId);
		}

		public Promise<string> GetGameDataAsync(string key, string gameId)
		{
			return this._dataAccessLayer.GetGameDataAsync(key, gameId);
		}

		/// <summary>
		/// Deletes stored data for the game's own id, not a passed id, then marks the game ended,
		/// which also makes later EndRoundAsync calls resolve true without calling the game.
		/// </summary>
		public void Clear()
		{
			this._dataAccessLayer.ClearData(this._game.GameId);
			this.State = GameState.End;
		}

		/// <summary>
		/// The counter is raised before the store call starts, so a failed add still counts.
		/// </summary>
		public Promise<bool> AddPlayerAsync(Player player, string gameId)
		{
			this._playersCountInitially++;
			return this._dataAccessLayer.AddPlayerAsync(player, gameId);
		}

		/// <summary>
		/// Silence goes on before loading starts, so loading and the setup continuation run without
		/// notifying listeners. The continuation receives lastFoolId, the deferred and this model,
		/// and settles the returned promise.
		/// </summary>
		public Promise<bool> SetupGameAsync(string lastFoolId)
		{
			Model __hx_gthis = this;
			this._isCallbackSilence = true;
			Deferred<bool> deferred = new Deferred<bool>();
			this.LoadGameDataAsync(this._game.GameId).then<bool>(new Model_SetupGameAsync_153__Fun(lastFoolId, deferred, __hx_gthis));
			return deferred.promise();
		}

		/// <summary>
		/// Starts from the stored player list for gameId; the continuation receives the id, the
		/// deferred and this model, and settles the returned promise.
		/// </summary>
		public Promise<bool> LoadGameDataAsync(string gameId)
		{
			Model __hx_gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			this._dataAccessLayer.GetAllPlayersAsync(gameId).then<bool>(new Model_LoadGameDataAsync_191__Fun(gameId, deferred, __hx_gthis));
			return deferred.promise();
		}

		/// <summary>
		/// Builds the zone here from the three descriptive strings, then stores it. The
		/// continuation receives this same zone object and the deferred, so the returned promise is
		/// settled by it after the store call.
		/// </summary>
		public Promise<Zone> AddZoneAsync(string name, string elementType, string elementsVisibility, string gameId)
		{
			Deferred<Zone> deferred = new Deferred<Zone>();
			Zone zone = new Zone();
			zone.Name = name;
			zone.ElementType = elementType;
			zone.ElementsVisibility = elementsVisibility;
			this._dataAccessLayer.AddZoneAsync(zone, gameId).then<bool>(new Model_AddZoneAsync_255__Fun(zone, deferred));
			return deferred.promise();
		}

		public Promise<bool> UpdateZoneAsync(Zone zone, string gameId)
		{
			return this._dataAccessLayer.UpdateZoneAsync(zone, gameId);
		}

		public Promise<GameDataState> PrepareGameStateDataAsync(List<string> leavedPlayersId)
		{
			return this._game.PrepareGameStateDataAsync(leavedPlayersId);
		}

		public Promise<List<Player>> GetAllPlayersAsync(string gameId)
		{
			return this._dataAccessLayer.GetAllPlayersAsync(gameId);
		}

		/// <summary>
		/// When the player already has the role, no change is made and the promise resolves true at
		/// once, even if other roles are present. Otherwise all current roles are replaced by this
		/// one before the store update. Example: roles [a, b], set a: unchanged; set c: becomes
		/// [c].
		/// </summary>
		public Promise<bool> SetPlayerRoleAsync(Player player, string role, string gameId)
		{
			Model __hx_gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			if (!player.Roles.Contains(role))
			{
				player.Roles.Clear();
				player.Roles.Add(role);
				this._dataAccessLayer.UpdatePlayerAsync(player, gameId).then<object>(new Model_SetPlayerRoleAsync_289__Fun(player, deferred, __hx_gthis));
			}
			else
			{
				deferred.resolve(true);
			}
			return deferred.promise();
		}

		/// <summary>
		/// Changes the passed player object first, then stores it; the in-memory change stays even
		/// if the store call fails.
		/// </summary>
		public Promise<bool> SetPlayerStateAsync(Player player, string state, string gameId)
		{
			player.State = state;
			return this._dataAccessLayer.UpdatePlayerAsync(player, gameId);
		}

		/// <summary>
		/// Same pattern as SetPlayerStateAsync, for the missed-turn count.
		/// </summary>
		public Promise<bool> SetPlayerMissedTurnsAsync(Player player, int turnsMissed, string gameId)
		{
			player.TurnsMissed = turnsMissed;
			return this._dataAccessLayer.UpdatePlayerAsync(player, gameId);
		}

		public Promise<bool> NeedToStartPlayerTimeoutAsync(string playerId)
		{
			return this._game.NeedToStartPlayerTimeoutAsync(playerId);
		}

		/// <summary>
		/// The prize flag is recorded before the game handles the timeout, so game code that reads
		/// IsNoPrizeCalculation during this call sees the new value.
		/// </summary>
		public Promise<bool> PlayerTurnTimeLeftAsync(string playerId, bool isSurrender, Null<bool> isNoPrizeCalculation)
		{
			bool flag = !isNoPrizeCalculation.hasValue ? false : isNoPrizeCalculation.value;
			this._isNoPrizeCalculation = flag;
			return this._game.PlayerTurnTimeLeftAsync(playerId, isSurrender);
		}

		/// <summary>
		/// Only raises a notification; no timer is touched in this class.
		/// </summary>
		public Promise<bool> ResetAndStopPlayerTimerAsync(string playerId)
		{
			return this.Callback(CallbackType.ResetAndStopPlayerTimer, new StringDataEventArgs(playerId));
		}

		/// <summary>
		/// Returns the first player in list order whose roles contain the role, or null when none
		/// does or the list is empty.
		/// </summary>
		public Player GetPlayerByRole(List<Player> players, string role, string gameId)
		{
			ListIterator<Player> listIterator = players.iterator();
			while (listIterator.hasNext())
			{
				Player player = listIterator.next();
				if (player.Roles.Contains(role))
				{
					return player;
				}
			}
			return null;
		}

		public Promise<Zone> GetZoneByNameAsync(string zoneName, string gameId)
		{
			return this._dataAccessLayer.GetZoneByNameAsync(zoneName, gameId);
		}

		/// <summary>
		/// Shuffles the zone's element list in place by swapping from the end. Each pass takes a
		/// random index bounded by the current count, then lowers the count and swaps that pick
		/// with the element at the new count. Example with 3 elements: first pass bound 3, swap
		/// into slot 2; second pass bound 2, swap into slot 1; stops at 1. Zero or one element is
		/// left unchanged. Nothing is stored, so callers must update the zone to persist the order.
		/// </summary>
		public void ZoneElementsRandomSort(Zone zone)
		{
			List<Element> elements = zone.Elements;
			int num = elements.Count;
			while (num > 1)
			{
				int index = Random.Next(0, num--);
				Element value = elements.Get(index);
				elements.Set(index, elements.Get(num));
				elements.Set(num, value);
			}
		}

		/// <summary>
		/// Only stores the element; zone membership is not changed here.
		/// </summary>
		public Promise<bool> FinishElementCreationAsync(Element element, string zoneName, string gameId)
		{
			return this._dataAccessLayer.AddElementAsync(element, gameId);
		}

		/// <summary>
		/// The element is removed from the zone in memory, the zone update is started, and the
		/// promise returned is that of the element delete.
		/// </summary>
		public Promise<bool> DeleteElement(Element element, Zone zone, string gameId)
		{
			zone.Elements.Remove(element);
			this._dataAccessLayer.UpdateZoneAsync(zone, gameId);
			return this._dataAccessLayer.DeleteElementAsync(element, gameId);
		}

		public Promise<int> CompareElementsAsync(Element firstElement, Element secondElement)
		{
			return this._game.CompareElementsAsync(firstElement, secondElement);
		}

		/// <summary>
		/// The remaining move methods hand their arguments unchanged to the move handler, which was
		/// built with this model's data layer and Callback.
		/// </summary>
		public Promise<bool> MoveElementByIndexAsync(Zone zoneFrom, Zone zoneTo, string elementPosition, int elementIndex, string author, string gameId)
		{
			return this._moveElementHandler.MoveElementByIndexAsync(zoneFrom, zoneTo, elementPosition, elementIndex, author, gameId);
		}

		public Promise<bool> MoveElementAsync(Zone zoneFrom, Zone zoneTo, Element element, string author, string gameId)
		{
			return this._moveElementHandler.MoveElementAsync(zoneFrom, zoneTo, element, author, gameId);
		}

		public Promise<bool> MoveAllElementsFromZoneAndSubzonesAsync(Zone zoneFrom, Zone zoneTo, string author, string gameId)
		{
			return this._moveElementHandler.MoveAllElementsFromZoneAndSubzonesAsync(zoneFrom, zoneTo, author, gameId);
		}

		public Promise<bool> MoveAllElementsFromZoneAsync(Zone zoneFrom, Zone zoneTo, string author, string gameId)
		{
			return this._moveElementHandler.MoveAllElementsFromZoneAsync(zoneFrom, zoneTo, author, gameId);
		}

		/// <summary>
		/// Moves count elements, each taken from the top of zoneFrom, as separate queued moves, and
		/// resolves once all of them have run. A count of 0 or less moves nothing.
		/// </summary>
		public Promise<bool> MoveElementsCountFromZoneAsync(Zone zoneFrom, int count, Zone zoneTo, string author, string gameId)
		{
			// Each pass asks for index 0 from the "up" position, so count 3 makes three such
			// requests against the same zoneFrom object.
			List<Promise<bool>> moves = new List<Promise<bool>>();
			int i = 0;
			while (i < count)
			{
				i++;
				moves.Add(this.MoveElementByIndexAsync(zoneFrom, zoneTo, "up", 0, author, gameId));
			}
			return Promise<object>.all<bool>(moves).then<bool>(new Model_MoveElementsCountFromZoneAsync_402__Fun());
		}

		/// <summary>
		/// Only notifies listeners with the action's zones, element and player; no element is moved
		/// here.
		/// </summary>
		public Promise<bool> ReturnElementAsync(ActionDescription actionDescription)
		{
			return this.Callback(CallbackType.ElementReturned, new ElementMovedEventArgs(actionDescription.ZoneFrom, actionDescription.ZoneTo, actionDescription.ElementToMove, actionDescription.PlayerId));
		}

		/// <summary>
		/// Creates the subzone as a normal zone first; the continuation then receives the parent
		/// zone, the game id, the deferred and this model, and settles the returned promise.
		/// </summary>
		public Promise<Zone> AddSubzoneAsync(Zone zoneTo, string subzoneName, string elementsVisibility, string elementsType, string gameId)
		{
			Model __hx_gthis = this;
			Deferred<Zone> deferred = new Deferred<Zone>();
			this.AddZoneAsync(subzoneName, elementsType, elementsVisibility, gameId).then<object>(new Model_AddSubzoneAsync_419__Fun(zoneTo, gameId, deferred, __hx_gthis));
			return deferred.promise();
		}

		/// <summary>
		/// Subzones are copied into a new list before notifying, so listeners get a separate list
		/// of the subzones being removed, with null as the first argument. The continuation
		/// receives the zone, game id, deferred and this model after the notification settles.
		/// </summary>
		public Promise<bool> ClearZoneSubzones(Zone zone, string gameId)
		{
			Model __hx_gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			List<Zone> list = new List<Zone>();
			ListIterator<Zone> listIterator = zone.Subzones.iterator();
			while (listIterator.hasNext())
			{
				list.Add(listIterator.next());
			}
			this.Callback(CallbackType.SubzonesChanged, new SubzonesChangedEventArgs(null, list, zone.Name)).then<object>(new Model_ClearZoneSubzones_448__Fun(zone, gameId, deferred, __hx_gthis));
			return deferred.promise();
		}

		/// <summary>
		/// Clears the subzone list in memory without notifying, then stores the zone.
		/// </summary>
		public Promise<bool> RemoveAllSubzonesAsync(Zone zoneFrom, string gameId)
		{
			zoneFrom.Subzones.Clear();
			return this._dataAccessLayer.UpdateZoneAsync(zoneFrom, gameId);
		}

		public Promise<bool> SetupAvailableActionsAsync()
		{
			return this._game.SetupAvailableActionsAsync();
		}

		/// <summary>
		/// The continuation receives the deferred and this model and settles the returned promise
		/// after the game completes the action. gameId is not passed to the game.
		/// </summary>
		public Promise<bool> CompleteActionAsync(ActionDescription action, bool resetTurnsMissed, string gameId)
		{
			Model __hx_gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			this._game.CompleteActionAsync(action, resetTurnsMissed).then<object>(new Model_CompleteActionAsync_486__Fun(deferred, __hx_gthis));
			return deferred.promise();
		}

		/// <summary>
		/// The callback key is the player id plus ActionDescriptionCallbackKey; for id "p1" it is
		/// "p1ActionDescription", so listeners for one player register under that combined key.
		/// </summary>
		public Promise<bool> CompleteActionsSetupForPlayerAsync(Player player, List<ActionDescription> actions)
		{
			logic.Logger.WriteLine(Runtime.concat("CompleteActionsSetupForPlayer: ", player.Id));
			return this.Callback(Runtime.concat(player.Id, this.ActionDescriptionCallbackKey), new PlayerActionsEventArgs(player, actions));
		}

		public Promise<bool> ActionsSetupCompletedAsync()
		{
			return this.Callback(CallbackType.ActionsSetupCompleted, EventArgs.Empty);
		}

		public List<ActionDescription> GetPlayerActions(string playerId)
		{
			return this._game.GetPlayerActions(playerId);
		}

		public Promise<bool> PlayerDisconnectedAsync(string playerId, bool isLeave)
		{
			return this._game.PlayerDisconnectedAsync(playerId, isLeave);
		}

		public Promise<bool> SendMessageAsync(string message, Player player, int round)
		{
			return this.Callback(CallbackType.MessageSended, new SendMessageEventArgs(player, message, round));
		}

		public Promise<bool> PlayerFinishedGameAsync(FinishedPlayerInfo finishedPlayer)
		{
			// Passes 0 and an empty value for the two extra event fields.
			return this.Callback(CallbackType.PlayerFinishedGame, new PlayerFinishedGameEventArgs(finishedPlayer, 0, default(Null<double>)));
		}

		public Promise<bool> StartRoundAsync(int round)
		{
			return this.Callback(CallbackType.RoundStarted, new StringDataEventArgs(Std.@string(round)));
		}

		/// <summary>
		/// Read straight from the game object; no promise involved.
		/// </summary>
		public int GetCurrentRound()
		{
			return this._game.CurrentRound;
		}

		public Promise<bool> SetRoundEnded(string reason)
		{
			return this.Callback(CallbackType.RoundEnded, new StringDataEventArgs(reason));
		}

		/// <summary>
		/// When the game has already ended, resolves true at once without involving the game.
		/// Otherwise the game ends the round and the continuation, given the deferred and this
		/// model, settles the returned promise.
		/// </summary>
		public Promise<bool> EndRoundAsync(string reason, string gameId)
		{
			Model __hx_gthis = this;
			if (!string.Equals(this.State, GameState.End))
			{
				Deferred<bool> deferred = new Deferred<bool>();
				this._game.EndRoundAsync(reason).then<object>(new Model_EndRoundAsync_554__Fun(deferred, __hx_gthis));
				return deferred.promise();
			}
			return Promise<object>.resolve<bool>(true);
		}

		public Promise<bool> PlayerLeaveTheGameAsync(string playerId, Null<bool> isSurrender)
		{
			// An empty surrender flag counts as false.
			bool flag = !isSurrender.hasValue ? false : isSurrender.value;
			return this.Callback(CallbackType.PlayerLeaveTheGame, new PlayerLeaveGameEventArgs(playerId, flag));
		}

		public Promise<bool> CheckGameEndAsync()
		{
			return this._game.CheckGameEndAsync();
		}

		/// <summary>
		/// State is set before listeners are notified, so they and any later EndRoundAsync already
		/// see the game as ended.
		/// </summary>
		public Promise<bool> EndGameAsync(string reason, string gameId, List<FinishedPlayerInfo> finishedPlayers)
		{
			this.State = GameState.End;
			return this.Callback(CallbackType.GameEnded, new GameEndedEventArgs(reason, finishedPlayers));
		}

		public Promise<bool> IsPlayerFinished(string playerId)
		{
			return this._game.IsPlayerFinished(playerId);
		}

		/// <summary>
		/// Calls the stored function with no arguments; the property must have been set first.
		/// </summary>
		public void PauseGameEndCheck()
		{
			this.PauseGameEndCheckAction.__hx_invoke0_o();
		}

		/// <summary>
		/// Numeric writes by key. Some keys go through the property, others write the backing field
		/// directly; the value is truncated to int. Unlisted keys go to the base class.
		/// </summary>
		public override double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			switch (hash)
			{
			case 208750243:
				this.PlayerTurnTimeout = (int)value;
				return value;
			case 796391947:
				this._maxPlayerTurnsMissed = (int)value;
				return value;
			case 1040264068:
				this._playerTurnTimeout = (int)value;
				return value;
			case 1270389781:
				this._playersCountInitially = (int)value;
				return value;
			case 1950899276:
				this.MaxPlayerTurnsMissed = (int)value;
				return value;
			default:
				return base.__hx_setField_f(field, hash, value, handleProperties);
			}
		}

		/// <summary>
		/// Untyped writes by key: collection and service fields are cast to their types, and flags,
		/// numbers and strings are converted by the runtime. Keys for State, PlayerTurnTimeout,
		/// MaxPlayerTurnsMissed and PauseGameEndCheckAction use the property, while the other keys
		/// set fields directly.
		/// </summary>
		public override object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
			case 40005327:
				this._callbacks = ((Dictionary<string, List<Action1<EventArgs>>>)value);
				return value;
			case 89196051:
				this._isCallbackSilence = Runtime.toBool(value);
				return value;
			case 208750243:
				this.PlayerTurnTimeout = Runtime.toInt(value);
				return value;
			case 348708992:
				this._gameState = Runtime.toString(value);
				return value;
			case 389604849:
				this.State = Runtime.toString(value);
				return value;
			case 796391947:
				this._maxPlayerTurnsMissed = Runtime.toInt(value);
				return value;
			case 1021180513:
				this._isNoPrizeCalculation = Runtime.toBool(value);
				return value;
			case 1040264068:
				this._playerTurnTimeout = Runtime.toInt(value);
				return value;
			case 1205702526:
				this._moveElementHandler = ((MoveElementHandler)value);
				return value;
			case 1262266884:
				this._dataAccessLayer = ((DataAccessLayer)value);
				return value;
			case 1270389781:
				this._playersCountInitially = Runtime.toInt(value);
				return value;
			case 1590571564:
				this._pauseGameEndCheckAction = ((Function)value);
				return value;
			case 1716002904:
				this._manualSetup = ((ManualSetup)value);
				return value;
			case 1843261067:
				this.PauseGameEndCheckAction = ((Function)value);
				return value;
			case 1950899276:
				this.MaxPlayerTurnsMissed = Runtime.toInt(value);
				return value;
			case 2003832785:
				this._game = ((GameLogicFacade)value);
				return value;
			default:
				return base.__hx_setField(field, hash, value, handleProperties);
			}
		}

		/// <summary>
		/// Reads by key: data keys return the current field or property value, and method keys
		/// return a new closure bound to this instance under the same key, which can later be
		/// invoked through __hx_invokeField.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
			case 28204194:
				return this.IsNoPrizeCalculation;
			case 40005327:
				return this._callbacks;
			case 43086175:
				return new Closure(this, "MoveAllElementsFromZoneAsync", 43086175);
			case 48067566:
				return new Closure(this, "SetRoundEnded", 48067566);
			case 67089056:
				return new Closure(this, "ClearZoneSubzones", 67089056);
			case 89196051:
				return this._isCallbackSilence;
			case 109013373:
				return new Closure(this, "SendMessageAsync", 109013373);
			case 186599802:
				return new Closure(this, "get_PlayerTurnTimeout", 186599802);
			case 191829405:
				return new Closure(this, "IsPlayerFinished", 191829405);
			case 208750243:
				return this.PlayerTurnTimeout;
			case 217373643:
				return new Closure(this, "SetupAvailableActionsAsync", 217373643);
			case 274805819:
				return new Closure(this, "CheckGameEndAsync", 274805819);
			case 275095748:
				return new Closure(this, "GetPlayerByRole", 275095748);
			case 288894691:
				return new Closure(this, "SetPlayerRoleAsync", 288894691);
			case 301381553:
				return new Closure(this, "MoveElementAsync", 301381553);
			case 345336038:
				return new Closure(this, "AddCallback", 345336038);
			case 348708992:
				return this._gameState;
			case 352443183:
				return new Closure(this, "AddZoneAsync", 352443183);
			case 384120184:
				return new Closure(this, "GetZoneByNameAsync", 384120184);
			case 389604849:
				return this.State;
			case 586488663:
				return new Closure(this, "PlayerFinishedGameAsync", 586488663);
			case 647180090:
				return new Closure(this, "PrepareGameStateDataAsync", 647180090);
			case 667921892:
				return new Closure(this, "SetPlayerMissedTurnsAsync", 667921892);
			case 669279025:
				return new Closure(this, "ActionsSetupCompletedAsync", 669279025);
			case 703493033:
				return new Closure(this, "EndRoundAsync", 703493033);
			case 735629013:
				return new Closure(this, "GetAllPlayersAsync", 735629013);
			case 751735217:
				return new Closure(this, "DeleteElement", 751735217);
			case 796391947:
				return this._maxPlayerTurnsMissed;
			case 846021295:
				return new Closure(this, "EndGameAsync", 846021295);
			case 920943061:
				return new Closure(this, "get_MaxPlayerTurnsMissed", 920943061);
			case 937966315:
				return new Closure(this, "GetCurrentRound", 937966315);
			case 962317839:
				return new Closure(this, "PlayerLeaveTheGameAsync", 962317839);
			case 978366826:
				return new Closure(this, "PlayerTurnTimeLeftAsync", 978366826);
			case 981478562:
				return new Closure(this, "get_PauseGameEndCheckAction", 981478562);
			case 1006016757:
				return new Closure(this, "PauseGameEndCheck", 1006016757);
			case 1021180513:
				return this._isNoPrizeCalculation;
			case 1022093275:
				return new Closure(this, "MoveAllElementsFromZoneAndSubzonesAsync", 1022093275);
			case 1027486388:
				return this.PlayersCountInitially;
			case 1029135956:
				return new Closure(this, "FinishElementCreationAsync", 1029135956);
			case 1040264068:
				return this._playerTurnTimeout;
			case 1043541588:
				return new Closure(this, "set_State", 1043541588);
			case 1061907736:
				return new Closure(this, "RemoveAllSubzonesAsync", 1061907736);
			case 1067321233:
				return new Closure(this, "AddSubzoneAsync", 1067321233);
			case 1128000779:
				return new Closure(this, "get_PlayersCountInitially", 1128000779);
			case 1136740173:
				return new Closure(this, "CompleteActionAsync", 1136740173);
			case 1142433373:
				return new Closure(this, "AddGameData", 1142433373);
			case 1145731627:
				return new Closure(this, "get_IsNoPrizeCalculation", 1145731627);
			case 1152985250:
				return new Closure(this, "ResetAndStopPlayerTimerAsync", 1152985250);
			case 1205702526:
				return this._moveElementHandler;
			case 1210835978:
				return new Closure(this, "GetGameDataAsync", 1210835978);
			case 1230042170:
				return new Closure(this, "LoadGameDataAsync", 1230042170);
			case 1237252937:
				return new Closure(this, "set_MaxPlayerTurnsMissed", 1237252937);
			case 1262266884:
				return this._dataAccessLayer;
			case 1270389781:
				return this._playersCountInitially;
			case 1335712960:
				return new Closure(this, "PlayerDisconnectedAsync", 1335712960);
			case 1444852160:
				return new Closure(this, "CompareElementsAsync", 1444852160);
			case 1488475621:
				return new Closure(this, "Callback", 1488475621);
			case 1524777544:
				return new Closure(this, "get_State", 1524777544);
			case 1535697261:
				return new Closure(this, "Clear", 1535697261);
			case 1590571564:
				return this._pauseGameEndCheckAction;
			case 1596462982:
				return new Closure(this, "set_PlayerTurnTimeout", 1596462982);
			case 1601582032:
				return new Closure(this, "ReturnElementAsync", 1601582032);
			case 1634308429:
				return new Closure(this, "NeedToStartPlayerTimeoutAsync", 1634308429);
			case 1641319485:
				return new Closure(this, "get_ActionDescriptionCallbackKey", 1641319485);
			case 1655148460:
				return new Closure(this, "MoveElementByIndexAsync", 1655148460);
			case 1656906822:
				return new Closure(this, "GetPlayerActions", 1656906822);
			case 1677667056:
				return new Closure(this, "StartRoundAsync", 1677667056);
			case 1678959915:
				return new Closure(this, "CompleteActionsSetupForPlayerAsync", 1678959915);
			case 1716002904:
				return this._manualSetup;
			case 1730297268:
				return this.ActionDescriptionCallbackKey;
			case 1808559492:
				return new Closure(this, "ZoneElementsRandomSort", 1808559492);
			case 1833516954:
				return new Closure(this, "AddPlayerAsync", 1833516954);
			case 1843261067:
				return this.PauseGameEndCheckAction;
			case 1886028238:
				return new Closure(this, "SetPlayerStateAsync", 1886028238);
			case 1900575693:
				return new Closure(this, "SetupGameAsync", 1900575693);
			case 1941072457:
				return new Closure(this, "RemoveCallback", 1941072457);
			case 1950899276:
				return this.MaxPlayerTurnsMissed;
			case 2003832785:
				return this._game;
			case 2098793390:
				return new Closure(this, "set_PauseGameEndCheckAction", 2098793390);
			case 2108835335:
				return new Closure(this, "UpdateZoneAsync", 2108835335);
			default:
				return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
			}
		}

		/// <summary>
		/// Numeric reads by key, returned widened to double; unlisted keys go to the base class.
		/// </summary>
		public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			switch (hash)
			{
			case 208750243:
				return (double)this.PlayerTurnTimeout;
			case 796391947:
				return (double)this._maxPlayerTurnsMissed;
			case 1027486388:
				return (double)this.PlayersCountInitially;
			case 1040264068:
				return (double)this._playerTurnTimeout;
			case 1270389781:
				return (double)this._playersCountInitially;
			case 1950899276:
				return (double)this.MaxPlayerTurnsMissed;
			default:
				return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
			}
		}

		/// <summary>
		/// Runs a method by key with arguments taken by position from dynargs and converted or cast
		/// to the declared parameter types. Methods that return nothing break out and yield null;
		/// accessor keys read or write the matching property, and setter keys return the value
		/// written.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, Array dynargs)
		{
			switch (hash)
			{
			case 43086175:
				return this.MoveAllElementsFromZoneAsync((Zone)dynargs[0], (Zone)dynargs[1], Runtime.toString(dynargs[2]), Runtime.toString(dynargs[3]));
			case 48067566:
				return this.SetRoundEnded(Runtime.toString(dynargs[0]));
			case 67089056:
				return this.ClearZoneSubzones((Zone)dynargs[0], Runtime.toString(dynargs[1]));
			case 109013373:
				return this.SendMessageAsync(Runtime.toString(dynargs[0]), (Player)dynargs[1], Runtime.toInt(dynargs[2]));
			case 186599802:
				return this.PlayerTurnTimeout;
			case 191829405:
				return this.IsPlayerFinished(Runtime.toString(dynargs[0]));
			case 217373643:
				return this.SetupAvailableActionsAsync();
			case 274805819:
				return this.CheckGameEndAsync();
			case 275095748:
				return this.GetPlayerByRole((List<Player>)dynargs[0], Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]));
			case 288894691:
				return this.SetPlayerRoleAsync((Player)dynargs[0], Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]));
			case 301381553:
				return this.MoveElementAsync((Zone)dynargs[0], (Zone)dynargs[1], (Element)dynargs[2], Runtime.toString(dynargs[3]), Runtime.toString(dynargs[4]));
			case 345336038:
				this.AddCallback(Runtime.toString(dynargs[0]), (Action1<EventArgs>)dynargs[1], Null<object>.ofDynamic<bool>(dynargs[2]));
				break;
			case 352443183:
				return this.AddZoneAsync(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]), Runtime.toString(dynargs[3]));
			case 384120184:
				return this.GetZoneByNameAsync(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]));
			case 586488663:
				return this.PlayerFinishedGameAsync((FinishedPlayerInfo)dynargs[0]);
			case 647180090:
				return this.PrepareGameStateDataAsync((List<string>)dynargs[0]);
			case 667921892:
				return this.SetPlayerMissedTurnsAsync((Player)dynargs[0], Runtime.toInt(dynargs[1]), Runtime.toString(dynargs[2]));
			case 669279025:
				return this.ActionsSetupCompletedAsync();
			case 703493033:
				return this.EndRoundAsync(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]));
			case 735629013:
				return this.GetAllPlayersAsync(Runtime.toString(dynargs[0]));
			case 751735217:
				return this.DeleteElement((Element)dynargs[0], (Zone)dynargs[1], Runtime.toString(dynargs[2]));
			case 846021295:
				return this.EndGameAsync(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]), (List<FinishedPlayerInfo>)dynargs[2]);
			case 920943061:
				return this.MaxPlayerTurnsMissed;
			case 937966315:
				return this.GetCurrentRound();
			case 962317839:
				return this.PlayerLeaveTheGameAsync(Runtime.toString(dynargs[0]), Null<object>.ofDynamic<bool>(dynargs[1]));
			case 978366826:
				return this.PlayerTurnTimeLeftAsync(Runtime.toString(dynargs[0]), Runtime.toBool(dynargs[1]), Null<object>.ofDynamic<bool>(dynargs[2]));
			case 981478562:
				return this.PauseGameEndCheckAction;
			case 1006016757:
				this.PauseGameEndCheck();
				break;
			case 1022093275:
				return this.MoveAllElementsFromZoneAndSubzonesAsync((Zone)dynargs[0], (Zone)dynargs[1], Runtime.toString(dynargs[2]), Runtime.toString(dynargs[3]));
			case 1029135956:
				return this.FinishElementCreationAsync((Element)dynargs[0], Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]));
			case 1043541588:
				return this.State = Runtime.toString(dynargs[0]);
			case 1061907736:
				return this.RemoveAllSubzonesAsync((Zone)dynargs[0], Runtime.toString(dynargs[1]));
			case 1067321233:
				return this.AddSubzoneAsync((Zone)dynargs[0], Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]), Runtime.toString(dynargs[3]), Runtime.toString(dynargs[4]));
			case 1128000779:
				return this.PlayersCountInitially;
			case 1136740173:
				return this.CompleteActionAsync((ActionDescription)dynargs[0], Runtime.toBool(dynargs[1]), Runtime.toString(dynargs[2]));
			case 1142433373:
				this.AddGameData(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]));
				break;
			case 1145731627:
				return this.IsNoPrizeCalculation;
			case 1152985250:
				return this.ResetAndStopPlayerTimerAsync(Runtime.toString(dynargs[0]));
			case 1210835978:
				return this.GetGameDataAsync(Runtime.toString(dynargs[0]), Runtime.toString(dynargs[1]));
			case 1230042170:
				return this.LoadGameDataAsync(Runtime.toString(dynargs[0]));
			case 1237252937:
				// The local num is declared here and reused by the later PlayerTurnTimeout setter
				// case.
				int num = Runtime.toInt(dynargs[0]);
				this.MaxPlayerTurnsMissed = num;
				return num;
			case 1335712960:
				return this.PlayerDisconnectedAsync(Runtime.toString(dynargs[0]), Runtime.toBool(dynargs[1]));
			case 1444852160:
				return this.CompareElementsAsync((Element)dynargs[0], (Element)dynargs[1]);
			case 1488475621:
				return this.Callback(Runtime.toString(dynargs[0]), (EventArgs)dynargs[1]);
			case 1524777544:
				return this.State;
			case 1535697261:
				this.Clear();
				break;
			case 1596462982:
				num = Runtime.toInt(dynargs[0]);
				this.PlayerTurnTimeout = num;
				return num;
			case 1601582032:
				return this.ReturnElementAsync((ActionDescription)dynargs[0]);
			case 1634308429:
				return this.NeedToStartPlayerTimeoutAsync(Runtime.toString(dynargs[0]));
			case 1641319485:
				return this.ActionDescriptionCallbackKey;
			case 1655148460:
				return this.MoveElementByIndexAsync((Zone)dynargs[0], (Zone)dynargs[1], Runtime.toString(dynargs[2]), Runtime.toInt(dynargs[3]), Runtime.toString(dynargs[4]), Runtime.toString(dynargs[5]));
			case 1656906822:
				return this.GetPlayerActions(Runtime.toString(dynargs[0]));
			case 1677667056:
				return this.StartRoundAsync(Runtime.toInt(dynargs[0]));
			case 1678959915:
				return this.CompleteActionsSetupForPlayerAsync((Player)dynargs[0], (List<ActionDescription>)dynargs[1]);
			case 1808559492:
				this.ZoneElementsRandomSort((Zone)dynargs[0]);
				break;
			case 1833516954:
				return this.AddPlayerAsync((Player)dynargs[0], Runtime.toString(dynargs[1]));
			case 1886028238:
				return this.SetPlayerStateAsync((Player)dynargs[0], Runtime.toString(dynargs[1]), Runtime.toString(dynargs[2]));
			case 1900575693:
				return this.SetupGameAsync(Runtime.toString(dynargs[0]));
			case 1941072457:
				this.RemoveCallback(Runtime.toString(dynargs[0]), (Action1<EventArgs>)dynargs[1]);
				break;
			case 2098793390:
				return this.PauseGameEndCheckAction = (Function)dynargs[0];
			case 2108835335:
				return this.UpdateZoneAsync((Zone)dynargs[0], Runtime.toString(dynargs[1]));
			default:
				return base.__hx_invokeField(field, hash, dynargs);
			}
			return null;
		}

		/// <summary>
		/// Adds the property names, then the backing field names, before the base class adds its
		/// own, so reflection lists members of this class first.
		/// </summary>
		public override void __hx_getFields(Array<object> baseArr)
		{
			baseArr.push("PauseGameEndCheckAction");
			baseArr.push("IsNoPrizeCalculation");
			baseArr.push("PlayersCountInitially");
			baseArr.push("ActionDescriptionCallbackKey");
			baseArr.push("State");
			baseArr.push("MaxPlayerTurnsMissed");
			baseArr.push("PlayerTurnTimeout");
			baseArr.push("_isNoPrizeCalculation");
			baseArr.push("_pauseGameEndCheckAction");
			baseArr.push("_playersCountInitially");
			baseArr.push("_maxPlayerTurnsMissed");
			baseArr.push("_isCallbackSilence");
			baseArr.push("_manualSetup");
			baseArr.push("_moveElementHandler");
			baseArr.push("_dataAccessLayer");
			baseArr.push("_game");
			baseArr.push("_playerTurnTimeout");
			baseArr.push("_callbacks");
			baseArr.push("_gameState");
			base.__hx_getFields(baseArr);
		}
	}
}
