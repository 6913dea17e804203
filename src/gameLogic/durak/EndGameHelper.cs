/*
 * Decides whether a Durak game is over and records the end. CheckGameEndAsync loads all players
 * and the "Table" zone. It then ends the game with no loser when everyone has ended, or asks
 * IsGameEndedAsync whether the single remaining player loses. SetGameEndedAsync is the only method
 * here that moves the model to GameState.End: it marks the loser Ended, builds the reason text and
 * passes control to the 206 step. The __hx_ members expose the three fields and five methods to
 * reflective access by name hash.
 */
using haxe.lang;
using haxe.root;
using logic;
using model;

namespace gameLogic.durak {
	public sealed class EndGameHelper : HxObject {
		public EndGameHelper(EmptyObject empty) {
		}

		public EndGameHelper(DurakFacade main, Model model, EndGameHandler endGameHandler) {
			gameLogic.durak.EndGameHelper.__hx_ctor_gameLogic_durak_EndGameHelper(this, main, model, endGameHandler);
		}

		public static void __hx_ctor_gameLogic_durak_EndGameHelper(EndGameHelper __hx_this, DurakFacade main, Model model, EndGameHandler endGameHandler) {
			__hx_this._main = main;
			__hx_this._model = model;
			__hx_this._endGameHandler = endGameHandler;
		}

		/// <summary>
		/// After the returned promise settles, the 57 step sets _main to null, so the helper must
		/// not run another check afterwards.
		/// </summary>
		public Promise<bool> CheckGameEndAsync() {
			EndGameHelper _gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			this._model.GetAllPlayersAsync(this._main.GameId).then<bool>(new EndGameHelper_CheckGameEndAsync_28__Fun(deferred, _gthis));
			return deferred.promise().then<bool>(new EndGameHelper_CheckGameEndAsync_57__Fun(_gthis));
		}

		/// <summary>
		/// True when every player IsEnded. An empty list also gives true, because 0 equals Count.
		/// </summary>
		public bool IsAllPlayersEnded(List<Player> players) {
			int endedPlayersCounter = 0;
			ListIterator<Player> to = players.iterator();
			while (to.hasNext()) {
				if (to.next().IsEnded) {
					endedPlayersCounter++;
				}
			}

			return (endedPlayersCounter == players.Count);
		}

		/// <summary>
		/// Resolves false unless exactly one player is still in game. If that player attacks or
		/// throws up, the game ends with them as the loser. If they defend, the 110 and 112 steps
		/// first compare their hand with the table.
		/// </summary>
		public Promise<bool> IsGameEndedAsync(Zone tableZone, List<Player> players) {
			EndGameHelper _gthis = this;
			Deferred<bool> deferred = new Deferred<bool>();
			if (!this.IsOnlyOnePlayerInGame(players)) {
				return Promise<object>.resolve<bool>(false);
			}

			// Stops at the first player who has not ended; IsOnlyOnePlayerInGame has already
			// ensured such a player exists.
			Player lastPlayer = null;
			ListIterator<Player> to = players.iterator();
			while (to.hasNext()) {
				lastPlayer = to.next();
				if (!lastPlayer.IsEnded) {
					break;
				}
			}

			if (lastPlayer == null) {
				return Promise<object>.resolve<bool>(false);
			} else if (lastPlayer.Roles.Contains(RoleType.Attacker) || lastPlayer.Roles.Contains(RoleType.ThrowUp)) {
				this.SetGameEndedAsync(lastPlayer, players).then<bool>(new EndGameHelper_IsGameEndedAsync_101__Fun(deferred));
			} else if (lastPlayer.Roles.Contains(RoleType.Defender)) {
				this._model.GetZoneByNameAsync(lastPlayer.Zones.Get("Hand"), this._main.GameId).then<bool>(new EndGameHelper_IsGameEndedAsync_110__Fun(tableZone, players, lastPlayer, deferred, _gthis));
			}

			return deferred.promise();
		}

		/// <summary>
		/// Needs Count minus 1 ended players plus at least one who has not ended. Four players with
		/// three ended gives true. One player not ended gives true. One player who has ended gives
		/// false, since the counter of 1 is not 0.
		/// </summary>
		public bool IsOnlyOnePlayerInGame(List<Player> players) {
			int endedPlayersCounter = 0;
			bool playerInGame = false;
			ListIterator<Player> to = players.iterator();
			while (to.hasNext()) {
				if (to.next().IsEnded) {
					endedPlayersCounter++;
				} else {
					playerInGame = true;
				}
			}

			if (endedPlayersCounter == (players.Count - 1)) {
				return playerInGame;
			}

			return false;
		}

		/// <summary>
		/// A model already in GameState.End returns false without ending the game again.
		/// </summary>
		public Promise<bool> SetGameEndedAsync(Player player, List<Player> players) {
			EndGameHelper _gthis = this;
			if (string.Equals(this._model.State, GameState.End)) {
				return Promise<object>.resolve<bool>(false);
			}

			// The state changes before any asynchronous step, so a second call made while this one
			// is still running also returns false.
			this._model.State = GameState.End;
			Deferred<bool> deferred = new Deferred<bool>();
			Deferred<bool> setStateDeferred = new Deferred<bool>();
			// A one-element array, so the continuations can replace the shared text. It stays
			// "Deuce" when no loser is given and becomes the loser's name plus " lost" once their
			// state is set.
			string[] reason = new string[]{"Deuce"};
			// With no loser, setStateDeferred resolves at once, so both paths reach the same 206
			// step.
			if (player == null) {
				setStateDeferred.resolve(true);
			} else {
				this._main.SetPlayerStateAsync(player, StateType.Ended, default(Null<bool>)).then<object>(new EndGameHelper_SetGameEndedAsync_198__Fun(setStateDeferred, reason, player));
			}

			// The 206 step receives reason, players and the outer deferred; the returned promise
			// settles when that step resolves it.
			setStateDeferred.promise().then<object>(new EndGameHelper_SetGameEndedAsync_206__Fun(reason, players, deferred, _gthis));
			return deferred.promise();
		}

		/// <summary>
		/// Reflective setters cast the value to the field's type; the hashes select
		/// _endGameHandler, _model and _main.
		/// </summary>
		public override object __hx_setField(string field, int hash, object @value, bool handleProperties) {
			switch (hash) {
				case 1308469884:
				{
					this._endGameHandler = ((EndGameHandler) (@value) );
					return @value;
				}

				case 138373866:
				{
					this._model = ((Model) (@value) );
					return @value;
				}

				case 2070369304:
				{
					this._main = ((DurakFacade) (@value) );
					return @value;
				}

				default:
				{
					return base.__hx_setField(field, hash, @value, handleProperties);
				}
			}
		}

		/// <summary>
		/// Method hashes return closures bound to this instance; field hashes return the current
		/// field values.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			switch (hash) {
				case 1005239702:
				{
					return new global::haxe.lang.Closure(this, "SetGameEndedAsync", 1005239702);
				}

				case 1837791816:
				{
					return new global::haxe.lang.Closure(this, "IsOnlyOnePlayerInGame", 1837791816);
				}

				case 1755154462:
				{
					return new global::haxe.lang.Closure(this, "IsGameEndedAsync", 1755154462);
				}

				case 1115862911:
				{
					return new global::haxe.lang.Closure(this, "IsAllPlayersEnded", 1115862911);
				}

				case 274805819:
				{
					return new global::haxe.lang.Closure(this, "CheckGameEndAsync", 274805819);
				}

				case 1308469884:
				{
					return this._endGameHandler;
				}

				case 138373866:
				{
					return this._model;
				}

				case 2070369304:
				{
					return this._main;
				}

				default:
				{
					return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
				}
			}
		}

		/// <summary>
		/// Calls a method by hash, with arguments cast from dynargs in declared order.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, Array dynargs) {
			switch (hash) {
				case 1005239702:
				{
					return this.SetGameEndedAsync(((Player) (dynargs[0]) ), ((List<Player>) (dynargs[1]) ));
				}

				case 1837791816:
				{
					return this.IsOnlyOnePlayerInGame(((List<Player>) (dynargs[0]) ));
				}

				case 1755154462:
				{
					return this.IsGameEndedAsync(((Zone) (dynargs[0]) ), ((List<Player>) (dynargs[1]) ));
				}

				case 1115862911:
				{
					return this.IsAllPlayersEnded(((List<Player>) (dynargs[0]) ));
				}

				case 274805819:
				{
					return this.CheckGameEndAsync();
				}

				default:
				{
					return base.__hx_invokeField(field, hash, dynargs);
				}
			}
		}

		public override void __hx_getFields(Array<object> baseArr) {
			baseArr.push("_endGameHandler");
			baseArr.push("_model");
			baseArr.push("_main");
			base.__hx_getFields(baseArr);
		}

		/// <summary>
		/// The facade that supplies GameId, SetPlayerStateAsync, FinishedPlayers and card
		/// comparison; it is set to null when CheckGameEndAsync finishes.
		/// </summary>
		public DurakFacade _main;

		public Model _model;

		public EndGameHandler _endGameHandler;
	}
}
