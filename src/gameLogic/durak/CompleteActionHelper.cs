/*
 * Carries out one player action in a durak game as a chain of promises. CompleteActionAsync loads
 * the game's players and finds the acting one. It sends a "MoveCard" action through MoveCard and
 * any other action type through ChangePlayerStateAsync. The callback classes below each capture
 * the values one step needs and start the next asynchronous call; a card move takes a target zone
 * name, checks the move, then either moves the card or returns it and ends with false. When the
 * action finishes, the helper clears its facade reference, so each instance serves one action.
 */
namespace gameLogic.durak {

	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::logic;


	public sealed class CompleteActionHelper : global::haxe.lang.HxObject {
		public CompleteActionHelper(global::haxe.lang.EmptyObject empty) {
		}
		
		
		/// <summary>
		/// Stores the facade and model; no asynchronous work starts until CompleteActionAsync is
		/// called.
		/// </summary>
		public CompleteActionHelper(global::gameLogic.durak.DurakFacade main, global::model.Model model) {
			gameLogic.durak.CompleteActionHelper.__hx_ctor_gameLogic_durak_CompleteActionHelper(this, main, model);
		}
		
		
		public static   void __hx_ctor_gameLogic_durak_CompleteActionHelper(gameLogic.durak.CompleteActionHelper __hx_this, global::gameLogic.durak.DurakFacade main, global::model.Model model) {
			__hx_this._main = main;
			__hx_this._model = model;
		}
		
		
		/// <summary>
		/// Resolves to whether the action was applied. The stages are: fetch the players, run the
		/// move or state change, do the round/state bookkeeping and optionally save a zero
		/// missed-turn count, then clear _main whatever the outcome.
		/// </summary>
		public  global::logic.Promise<bool> CompleteActionAsync(global::model.ActionDescription actionDescription, bool resetTurnsMissed) {
			gameLogic.durak.CompleteActionHelper _gthis = this;
			// _main is null once an earlier action on this helper has finished, so the caller then
			// gets null instead of a promise and must not chain on it.
			if (this._main == null) {
				return null;
			}
			{
				global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("CompleteAction: ", actionDescription.ActionId));
				global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
				this._model.GetAllPlayersAsync(this._main.GameId).then<object>(new global::gameLogic.durak.CompleteActionHelper_CompleteActionAsync_39__Fun(resetTurnsMissed, deferred, actionDescription, _gthis));
				// The caller's promise is this chained one, so it sees the result only after _main
				// has been cleared.
				return deferred.promise().then<bool>(new global::gameLogic.durak.CompleteActionHelper_CompleteActionAsync_104__Fun(_gthis));
			}
		}
		
		
		/// <summary>
		/// Runs the move in three stages linked by deferreds: the table-zone callback gets
		/// moveCardDeferred, its continuation gets checkRoundEndedDeferred, and the last
		/// continuation gets the outer deferred. Both continuations are attached at once, before
		/// any stage has finished, and each receives the same players, player and
		/// actionDescription.
		/// </summary>
		public  global::logic.Promise<bool> MoveCard(global::model.ActionDescription actionDescription, global::logic.List<global::model.Player> players, global::model.Player player) {
			gameLogic.durak.CompleteActionHelper _gthis = this;
			global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
			global::logic.Deferred<bool> moveCardDeferred = new global::logic.Deferred<bool>();
			// The table is looked up by the fixed zone name "Table"; its callback receives both
			// the stage deferred and the outer deferred.
			this._main.GetZoneAsync("Table").then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_117__Fun(players, player, moveCardDeferred, deferred, actionDescription, _gthis));
			global::logic.Deferred<bool> checkRoundEndedDeferred = new global::logic.Deferred<bool>();
			moveCardDeferred.promise().then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_205__Fun(players, player, deferred, checkRoundEndedDeferred, actionDescription, _gthis));
			checkRoundEndedDeferred.promise().then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_266__Fun(players, player, deferred, actionDescription, _gthis));
			return deferred.promise();
		}
		
		
		/// <summary>
		/// Looks for four covered pairs whose eight cards use only two values. Example: subzones
		/// [6,7], [7,6], [6,6], [7,7] give value 6 and value1 7, and every card in the four
		/// two-card subzones matches. sumValues then reaches 8 and the result is true; a single 9
		/// instead leaves 7 and false.
		/// </summary>
		public  bool CheckForFourSameCards(global::model.Zone tableZone) {
			bool isFourSameCards = true;
			// The check runs only for four subzones with the fourth occupied, or five with the
			// fifth still empty; any other table shape returns false without logging.
			if ((tableZone.Subzones.Count == 4 && tableZone.Subzones.Get(3).Elements.Count > 0) || (tableZone.Subzones.Count == 5 && tableZone.Subzones.Get(4).Elements.Count == 0)) {
				if (tableZone.Subzones.Get(0).Elements.Count < 2) {
					return false;
				}
				string value = tableZone.Subzones.Get(0).Elements.Get(0).Parameters.Get("Value");
				string value1 = tableZone.Subzones.Get(0).Elements.Get(1).Parameters.Get("Value");
				// When the first subzone's two leading values are equal, the reference values are
				// taken from the second subzone, which must then hold two cards. A first subzone
				// with more than two cards and equal leading values returns false.
				if (string.Equals(value, value1)) {
					if (tableZone.Subzones.Get(0).Elements.Count == 2) {
						value = tableZone.Subzones.Get(1).Elements.Get(0).Parameters.Get("Value");
						value1 = tableZone.Subzones.Get(1).Elements.Get(1).Parameters.Get("Value");
					}
					else {
						return false;
					}
				}
				int sumValues = 0;
				{
					int next = 0;
					int count = tableZone.Subzones.Count;
					while (( next < count )) {
						int i = next++;
						// Only subzones holding exactly two cards are counted, so each adds 0, 1
						// or 2 to sumValues.
						if ((tableZone.Subzones.Get(i).Elements.Count == 0 || tableZone.Subzones.Get(i).Elements.Count != 2)) {
							continue;
						}
						if ((string.Equals(tableZone.Subzones.Get(i).Elements.Get(0).Parameters.Get("Value"), value) || string.Equals(tableZone.Subzones.Get(i).Elements.Get(0).Parameters.Get("Value"), value1))) {
							sumValues++;
						}
						if ((string.Equals(tableZone.Subzones.Get(i).Elements.Get(1).Parameters.Get("Value"), value) || string.Equals(tableZone.Subzones.Get(i).Elements.Get(1).Parameters.Get("Value"), value1))) {
							sumValues++;
						}
					}
				}
				// The shape check allows at most four two-card subzones, so sumValues cannot
				// exceed 8, and 8 means every counted card matched one of the two values.
				isFourSameCards = ( sumValues == 8 );
				global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("isFourSameCards = ", global::haxe.lang.Runtime.toString(( isFourSameCards ? ( "true" ) : ( "false" ) ))));
			}
			else {
				isFourSameCards = false;
			}
			return isFourSameCards;
		}
		
		
		/// <summary>
		/// True only for a defender in a Transfer game whose moved card lies alone in the target
		/// subzone. The element must already be in ZoneTo, so this is meaningful only after the
		/// move.
		/// </summary>
		public  bool CheckIfCardMoveWasATransfer(global::model.Player player, global::model.Zone tableZone, global::model.ActionDescription actionDescription) {
			if ((!player.Roles.Contains(global::model.RoleType.Defender) || !global::haxe.lang.Runtime.eq(this._main.GameKind, ( global::model.GameKind.Transfer )))) {
				return false;
			}
			{
				int index = 0;
				global::logic.ObservableCollection<global::model.Zone> subzones = tableZone.Subzones;
				while (( index < subzones.Count )) {
					global::model.Zone zone = subzones.Get(index);
					++ index;
					if ((string.Equals(zone.Name, actionDescription.ZoneTo) && zone.Elements.Count == 1 && actionDescription.ElementToMove.Equals(zone.Elements.Get(0)))) {
						return true;
					}
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// Applies a Pass or TakeAll to a player still in the round, or records the pass of an
		/// ended attacker. Each asynchronous call is collected in setStatePromises, and the outer
		/// deferred is handed to the callback that runs once all of them finish.
		/// </summary>
		public  global::logic.Promise<bool> ChangePlayerStateAsync(global::model.ActionDescription actionDescription, global::logic.List<global::model.Player> players, global::model.Player player) {
			gameLogic.durak.CompleteActionHelper _gthis = this;
			global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
			global::logic.List<global::logic.Promise<bool>> setStatePromises = new global::logic.List<global::logic.Promise<bool>>();
			// For a player who has not ended, any action type resets and stops the timer, but only
			// Pass and TakeAll change the state.
			if ((!player.IsEnded)) {
				if (global::haxe.lang.Runtime.eq(actionDescription.ActionType, ( "Pass" ))) {
					setStatePromises.Add(this._main.SetPlayerStateAsync(player, ( global::model.StateType.Pass ), default(global::haxe.lang.Null<bool>)));
				}
				else if (global::haxe.lang.Runtime.eq(actionDescription.ActionType, ( "TakeAll" ))) {
					setStatePromises.Add(this._main.SetPlayerStateAsync(player, ( global::model.StateType.TakeAll ), default(global::haxe.lang.Null<bool>)));
				}
				setStatePromises.Add(this._model.ResetAndStopPlayerTimerAsync(player.Id));
			}
			else if ((player.Roles.Contains(global::model.RoleType.Attacker) && global::haxe.lang.Runtime.eq(actionDescription.ActionType, ( "Pass" )))) {
				// Reached only for an ended player with the Attacker role who passes; the facade
				// flag is set synchronously before the throw-up player is activated.
				global::logic.Logger.WriteLine("_main.IsAttackerPassed = true;");
				this._main.IsAttackerPassed = true;
				setStatePromises.Add(this._main.ActivateThrowUpPlayerAsync());
			}
			// The individual results are not inspected here; the callback receives players and the
			// outer deferred.
			global::logic.Promise<object>.all<bool>(setStatePromises).then<bool>(new global::gameLogic.durak.CompleteActionHelper_ChangePlayerStateAsync_451__Fun(players, deferred, _gthis));
			return deferred.promise();
		}
		
		
		/// <summary>
		/// Chooses the subzone name a card goes to. Example: a defender dropping onto subzone T2
		/// (not the table itself) in a non-Transfer game gets T2 back unchanged. An attacker gets
		/// the first empty subzone, or null when every subzone is occupied.
		/// </summary>
		public  global::logic.Promise<string> GetFirstEmptyTableZoneSubzoneAsync(global::model.Player player, string zoneName, global::model.Zone tableZone) {
			if ((( player.Roles.Contains(global::model.RoleType.Defender) && !global::haxe.lang.Runtime.eq(zoneName, tableZone.Name) )  && !global::haxe.lang.Runtime.eq(this._main.GameKind, ( global::model.GameKind.Transfer )))) {
				return global::logic.Promise<object>.resolve<string>(zoneName);
			}
			{
				// Everyone else gets the first subzone with no cards. This includes a defender in
				// a Transfer game, so in that game kind a named target subzone is replaced by the
				// first empty one.
				int index = 0;
				global::logic.ObservableCollection<global::model.Zone> subzones = tableZone.Subzones;
				while (( index < subzones.Count )) {
					global::model.Zone zone = subzones.Get(index);
					++ index;
					if ((zone.Elements.Count == 0)) {
						return global::logic.Promise<object>.resolve<string>(zone.Name);
					}
				}
			}
			// With no empty subzone left, a Transfer-game defender dropping onto the table zone
			// itself gets a new subzone from the facade, and that subzone's name becomes the
			// result.
			if (((player.Roles.Contains(global::model.RoleType.Defender) && global::haxe.lang.Runtime.eq(zoneName, tableZone.Name))  && global::haxe.lang.Runtime.eq(this._main.GameKind, ( global::model.GameKind.Transfer )))) {
				global::logic.Promise<global::model.Zone> addSubzonePromise = this._main.AddSubzoneToTableAsync(tableZone);
				global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun getZoneName;
				// The name-mapping callback is built without arguments, so one instance is created
				// lazily, kept in its static __hx_current field and reused by later calls.
				if (global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun.__hx_current != null) {
					getZoneName = global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun.__hx_current;
				}
				else {
					getZoneName = new global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun();
					global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun.__hx_current = getZoneName;
				}
				return addSubzonePromise.then<string>(getZoneName);
			}
			// A null result, once stored in ZoneTo, is rejected by CanPlayerMoveCardToZoneAsync.
			return global::logic.Promise<object>.resolve<string>(null);
		}
		
		
		/// <summary>
		/// Settles the outer deferred through a continuation on canMoveCardDeferred.
		/// canMoveCardDeferred carries the transfer check, and the continuation also receives the
		/// player and the action.
		/// </summary>
		public  global::logic.Promise<bool> CanPlayerMoveCardToZoneAsync(global::logic.List<global::model.Player> players, global::model.Player player, global::model.Zone tableZone, global::model.ActionDescription actionDescription) {
			gameLogic.durak.CompleteActionHelper _gthis = this;
			global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
			global::logic.Deferred<bool> canMoveCardDeferred = new global::logic.Deferred<bool>();
			// With no ZoneTo both deferreds are settled false, but the method does not return, so
			// the game-kind check below still runs against the same deferreds.
			if (string.Equals(actionDescription.ZoneTo, ((string) (null) ))) {
				global::logic.Logger.WriteLine("actionDescription.ZoneTo is null");
				deferred.resolve(false);
				canMoveCardDeferred.resolve(false);
			}
			// In a Transfer game the facade's transfer check feeds canMoveCardDeferred through its
			// callback; in every other game kind it is false.
			if (global::haxe.lang.Runtime.eq(this._main.GameKind, ( global::model.GameKind.Transfer ))) {
				this._main.CanDefenderTransferCardAsync(player, players, tableZone, actionDescription.ElementToMove).then<bool>(new global::gameLogic.durak.CompleteActionHelper_CanPlayerMoveCardToZoneAsync_523__Fun(canMoveCardDeferred));
			}
			else {
				canMoveCardDeferred.resolve(false);
			}
			canMoveCardDeferred.promise().then<object>(new global::gameLogic.durak.CompleteActionHelper_CanPlayerMoveCardToZoneAsync_535__Fun(player, deferred, actionDescription, _gthis));
			return deferred.promise();
		}
		
		
		/// <summary>
		/// Resolves false at once when no player holds the Defender role. Otherwise it fetches the
		/// zone named by the defender's "Hand" entry and leaves the outer deferred to the callback.
		/// </summary>
		public  global::logic.Promise<bool> IsDefenderTakesAllCardsAsync(global::logic.List<global::model.Player> players, global::model.Zone tableZone, global::model.Zone trashZone) {
			gameLogic.durak.CompleteActionHelper _gthis = this;
			global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
			global::model.Player defender = this._model.GetPlayerByRole(players, ( global::model.RoleType.Defender ), this._main.GameId);
			// A one-element array handed to the callback, giving it an integer slot it can change.
			int[] resultDurakHands = new int[1];
			if ((defender == null)) {
				return global::logic.Promise<object>.resolve<bool>(false);
			}
			this._main.GetZoneAsync(defender.Zones.Get("Hand")).then<bool>(new global::gameLogic.durak.CompleteActionHelper_IsDefenderTakesAllCardsAsync_597__Fun(trashZone, tableZone, players, deferred, resultDurakHands, _gthis));
			return deferred.promise();
		}
		
		
		/// <summary>
		/// Decides from table and player states whether the defender has dealt with every attack.
		/// The result is false unless all other players have passed, ended or are pending, or the
		/// table is full; then an in-game defender must have covered every occupied subzone.
		/// Example with three players: two passers (2 ≥ 3 − 1) and subzones [a,b], [c,d], [] give
		/// true. One passer and a table below its limit give false.
		/// </summary>
		public  bool IsDefenderBeatOffAllCards(global::logic.List<global::model.Player> players, global::model.Zone tableZone, global::model.Zone trashZone) {
			int passersCount = 0;
			bool isDefenderBeatOffCard = true;
			// An empty trash zone means nothing has been discarded yet, so the first-beat limit
			// applies instead.
			int maxCardsOnTableCount = this._main.MaxCardsOnTable;
			if (trashZone.Elements.Count == 0) {
				maxCardsOnTableCount = this._main.MaxCardsInFirstBeat;
			}
			// The table counts as full only with exactly the limit's number of subzones and a card
			// in the last one.
			bool isMaxCardsOnTableCount = ( tableZone.Subzones.Count == maxCardsOnTableCount && tableZone.Subzones.Get(( tableZone.Subzones.Count - 1 )).Elements.Count > 0 );
			{
				int playerIndex = 0;
				global::logic.List<global::model.Player> allPlayers = players;
				while (( playerIndex < allPlayers.Count )) {
					global::model.Player player = allPlayers.Get(playerIndex);
					++ playerIndex;
					// Players who passed, ended or are pending count as passers. If the defender
					// is one of them the method returns true at once, before later players are
					// examined.
					if (( global::haxe.lang.Runtime.eq(player.State, ( global::model.StateType.Pass )) || player.IsEnded || player.Roles.Contains(global::model.RoleType.Pending) )) {
						if (player.Roles.Contains(global::model.RoleType.Defender)) {
							return true;
						}
						passersCount++;
					}
					else if (player.Roles.Contains(global::model.RoleType.Defender)) {
						if (global::haxe.lang.Runtime.eq(player.State, ( global::model.StateType.InGame ))) {
							// An empty first subzone gives false.
							if (( tableZone.Subzones.Get(0).Elements.Count == 0 )) {
								isDefenderBeatOffCard = false;
							}
							else {
								{
									int zoneIndex = 0;
									global::logic.ObservableCollection<global::model.Zone> subzones = tableZone.Subzones;
									while (( zoneIndex < subzones.Count )) {
										global::model.Zone zone = subzones.Get(zoneIndex);
										++ zoneIndex;
										if (isDefenderBeatOffCard) {
											// Empty subzones keep the flag true, and two-card
											// subzones keep it true only if no earlier subzone
											// failed. Once a subzone with one card, or three or
											// more, is met, the flag stays false.
											if (( zone.Elements.Count != 2 )) {
												isDefenderBeatOffCard = ( zone.Elements.Count == 0 );
											}
											else {
												isDefenderBeatOffCard = true;
											}
										}
										else {
											isDefenderBeatOffCard = false;
										}
									}
								}
							}
						}
						else {
							// A defender in any state other than InGame, such as TakeAll, gives
							// false.
							isDefenderBeatOffCard = false;
						}
					}
				}
			}
			// Unless every other player counts as a passer or the table is full, the result is
			// false whatever the flag says.
			if ((( passersCount < ( players.Count - 1 ) )  && !isMaxCardsOnTableCount )) {
				return false;
			}
			return isDefenderBeatOffCard;
		}
		
		
		/// <summary>
		/// Read by the post-action callback: when true and the action succeeded, the model is set
		/// round-ended with _endRoundReason instead of going back to GetAction.
		/// </summary>
		public  bool _isRoundEnded;
		
		/// <summary>
		/// Passed to the model's SetRoundEnded; read only when _isRoundEnded is true.
		/// </summary>
		public  string _endRoundReason;
		
		public  global::model.Model _model;
		
		/// <summary>
		/// Set to null by the final CompleteActionAsync callback, after which CompleteActionAsync
		/// returns null.
		/// </summary>
		public  global::gameLogic.durak.DurakFacade _main;
		
		/// <summary>
		/// Dispatches on the integer hash. Each member uses the same number here, in __hx_getField
		/// and in __hx_invokeField, so the three switches must stay in step. Unknown hashes go to
		/// the base class.
		/// </summary>
		public override   object __hx_setField(string field, int hash, object @value, bool handleProperties) {
			unchecked {
				switch (hash) {
					case 1308795189:
					{
						this._isRoundEnded = global::haxe.lang.Runtime.toBool(@value);
						return @value;
					}
					
					
					case 1381838646:
					{
						this._endRoundReason = global::haxe.lang.Runtime.toString(@value);
						return @value;
					}
					
					
					case 138373866:
					{
						this._model = ((global::model.Model) (@value) );
						return @value;
					}
					
					
					case 2070369304:
					{
						this._main = ((global::gameLogic.durak.DurakFacade) (@value) );
						return @value;
					}
					
					
					default:
					{
						return base.__hx_setField(field, hash, @value, handleProperties);
					}
					
				}
			}
		}
		
		
		/// <summary>
		/// Method hashes yield a Closure bound to this instance; field hashes yield the field's
		/// current value.
		/// </summary>
		public override   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			unchecked {
				switch (hash) {
					case 1295488942:
					{
						return new global::haxe.lang.Closure(this, "IsDefenderBeatOffAllCards", 1295488942);
					}
					
					
					case 2039265499:
					{
						return new global::haxe.lang.Closure(this, "IsDefenderTakesAllCardsAsync", 2039265499);
					}
					
					
					case 724184963:
					{
						return new global::haxe.lang.Closure(this, "CanPlayerMoveCardToZoneAsync", 724184963);
					}
					
					
					case 2036220183:
					{
						return new global::haxe.lang.Closure(this, "GetFirstEmptyTableZoneSubzoneAsync", 2036220183);
					}
					
					
					case 1267445724:
					{
						return new global::haxe.lang.Closure(this, "ChangePlayerStateAsync", 1267445724);
					}
					
					
					case 1120298025:
					{
						return new global::haxe.lang.Closure(this, "CheckIfCardMoveWasATransfer", 1120298025);
					}
					
					
					case 1203531414:
					{
						return new global::haxe.lang.Closure(this, "CheckForFourSameCards", 1203531414);
					}
					
					
					case 1042498977:
					{
						return new global::haxe.lang.Closure(this, "MoveCard", 1042498977);
					}
					
					
					case 1136740173:
					{
						return new global::haxe.lang.Closure(this, "CompleteActionAsync", 1136740173);
					}
					
					
					case 1308795189:
					{
						return this._isRoundEnded;
					}
					
					
					case 1381838646:
					{
						return this._endRoundReason;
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
		}
		
		
		/// <summary>
		/// Calls a method by hash, casting each dynargs entry in order to its parameter type.
		/// </summary>
		public override   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs) {
			unchecked {
				switch (hash) {
					case 1295488942:
					{
						return this.IsDefenderBeatOffAllCards(((global::logic.List<global::model.Player>) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), ((global::model.Zone) (dynargs[2]) ));
					}
					
					
					case 2039265499:
					{
						return this.IsDefenderTakesAllCardsAsync(((global::logic.List<global::model.Player>) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), ((global::model.Zone) (dynargs[2]) ));
					}
					
					
					case 724184963:
					{
						return this.CanPlayerMoveCardToZoneAsync(((global::logic.List<global::model.Player>) (dynargs[0]) ), ((global::model.Player) (dynargs[1]) ), ((global::model.Zone) (dynargs[2]) ), ((global::model.ActionDescription) (dynargs[3]) ));
					}
					
					
					case 2036220183:
					{
						return this.GetFirstEmptyTableZoneSubzoneAsync(((global::model.Player) (dynargs[0]) ), global::haxe.lang.Runtime.toString(dynargs[1]), ((global::model.Zone) (dynargs[2]) ));
					}
					
					
					case 1267445724:
					{
						return this.ChangePlayerStateAsync(((global::model.ActionDescription) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ), ((global::model.Player) (dynargs[2]) ));
					}
					
					
					case 1120298025:
					{
						return this.CheckIfCardMoveWasATransfer(((global::model.Player) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), ((global::model.ActionDescription) (dynargs[2]) ));
					}
					
					
					case 1203531414:
					{
						return this.CheckForFourSameCards(((global::model.Zone) (dynargs[0]) ));
					}
					
					
					case 1042498977:
					{
						return this.MoveCard(((global::model.ActionDescription) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ), ((global::model.Player) (dynargs[2]) ));
					}
					
					
					case 1136740173:
					{
						return this.CompleteActionAsync(((global::model.ActionDescription) (dynargs[0]) ), global::haxe.lang.Runtime.toBool(dynargs[1]));
					}
					
					
					default:
					{
						return base.__hx_invokeField(field, hash, dynargs);
					}
					
				}
			}
		}
		
		
		/// <summary>
		/// Adds the four instance fields before the base class adds its own.
		/// </summary>
		public override   void __hx_getFields(global::haxe.root.Array<object> baseArr) {
			baseArr.push("_isRoundEnded");
			baseArr.push("_endRoundReason");
			baseArr.push("_model");
			baseArr.push("_main");
			{
				base.__hx_getFields(baseArr);
			}
			
		}
		
		
	}
	
	
	/// <summary>
	/// Runs after the zero missed-turn count has been saved; it ignores that call's result and
	/// resolves the outer deferred with the action's own success.
	/// </summary>
	public class CompleteActionHelper_CompleteActionAsync_92__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_CompleteActionAsync_92__Fun(bool result, global::logic.Deferred<bool> deferred) : base(1, 0) {
			this.result = result;
			this.deferred = deferred;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object missedTurnsResult1) {
			this.deferred.resolve(this.result);
			return null;
		}
		
		
		public bool result;
		
		public global::logic.Deferred<bool> deferred;
		
	}
	
	
	/// <summary>
	/// Does the bookkeeping after a move or state change, then resolves the outer deferred with its
	/// success.
	/// </summary>
	public class CompleteActionHelper_CompleteActionAsync_73__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_CompleteActionAsync_73__Fun(bool resetTurnsMissed, global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.resetTurnsMissed = resetTurnsMissed;
			this.players = players;
			this.player = player;
			this.deferred = deferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// When the argument is the undefined marker, the boolean is read from the numeric
		/// parameter instead.
		/// </summary>
		public override   object __hx_invoke1_o(double __fn_float1, object success1) {
			bool success = ( ( success1 == global::haxe.lang.Runtime.undefined ) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(success1) );
			if (success) {
				if (this._gthis._isRoundEnded) {
					this._gthis._model.SetRoundEnded(this._gthis._endRoundReason);
				}
				else {
					this._gthis._model.State = global::model.GameState.GetAction;
				}
				{
					// Every player's last action is blanked first, so after the next line the
					// acting player's entry is the only one carrying this action type.
					global::logic.ListIterator<global::model.Player> iterator = this.players.iterator();
					while (iterator.hasNext()) {
						global::model.Player player = iterator.next();
						this._gthis._main.LastPlayerAction.Set(player.Id, "");
					}
				}
				this._gthis._main.LastPlayerAction.Set(this.actionDescription.PlayerId, this.actionDescription.ActionType);
			}
			// Runs whether or not the action succeeded, so a requested reset is saved even after a
			// failed move; the deferred waits for that save.
			if (this.resetTurnsMissed) {
				this._gthis._model.SetPlayerMissedTurnsAsync(this.player, 0, this._gthis._main.GameId).then<object>(new global::gameLogic.durak.CompleteActionHelper_CompleteActionAsync_92__Fun(success, this.deferred));
			}
			else {
				this.deferred.resolve(success);
			}
			return null;
		}
		
		
		public bool resetTurnsMissed;
		
		public global::logic.List<global::model.Player> players;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	/// <summary>
	/// First stage of CompleteActionAsync: receives the game's players and starts the action for
	/// the one whose Id matches PlayerId.
	/// </summary>
	public class CompleteActionHelper_CompleteActionAsync_39__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_CompleteActionAsync_39__Fun(bool resetTurnsMissed, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.resetTurnsMissed = resetTurnsMissed;
			this.deferred = deferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object players1) {
			global::logic.List<global::model.Player> players = ( (global::logic.List<global::model.Player>) (players1) );
			global::model.Player player = null;
			{
				global::logic.ListIterator<global::model.Player> iterator = players.iterator();
				while (iterator.hasNext()) {
					global::model.Player player1 = iterator.next();
					if (string.Equals(player1.Id, this.actionDescription.PlayerId)) {
						player = player1;
						break;
					}
				}
			}
			// An unknown PlayerId resolves false without changing the game; the final callback
			// still clears _main.
			if ((player == null)) {
				global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("Not found player for complete action! PlayerId: ", this.actionDescription.PlayerId));
				this.deferred.resolve(false);
				return null;
			}
			// Only the in-memory count is cleared here; the bookkeeping callback also saves zero
			// through the model once the action is done.
			if (this.resetTurnsMissed) {
				player.TurnsMissed = 0;
			}
			global::logic.Promise<bool> result = null;
			// Only the exact type "MoveCard" moves a card. Every other type, unknown ones
			// included, goes to ChangePlayerStateAsync, which still resets a live player's timer.
			if (global::haxe.lang.Runtime.eq(this.actionDescription.ActionType, ( "MoveCard" ))) {
				result = this._gthis.MoveCard(this.actionDescription, players, player);
			}
			else {
				result = this._gthis.ChangePlayerStateAsync(this.actionDescription, players, player);
			}
			result.then<object>(new global::gameLogic.durak.CompleteActionHelper_CompleteActionAsync_73__Fun(this.resetTurnsMissed, players, player, this.deferred, this.actionDescription, this._gthis));
			return null;
		}
		
		
		public bool resetTurnsMissed;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	/// <summary>
	/// Last link of CompleteActionAsync; passes the result through unchanged.
	/// </summary>
	public class CompleteActionHelper_CompleteActionAsync_104__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_CompleteActionAsync_104__Fun(global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this._gthis = _gthis;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object success1) {
			bool success = ( ( success1 == global::haxe.lang.Runtime.undefined ) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(success1) );
			// Clearing _main after every action, successful or not, makes the helper one-shot.
			this._gthis._main = null;
			return success;
		}
		
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	/// <summary>
	/// Resolves the move stage with true once any Pass-to-InGame restore has finished; the
	/// restore's own result is ignored.
	/// </summary>
	public class CompleteActionHelper_MoveCard_158__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_158__Fun(global::logic.Deferred<bool> moveCardDeferred) : base(1, 0) {
			this.moveCardDeferred = moveCardDeferred;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object restoreStateResult1) {
			this.moveCardDeferred.resolve(true);
			return null;
		}
		
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
	}
	
	
	/// <summary>
	/// Runs after the card has been moved on the model; the move's result is not examined.
	/// </summary>
	public class CompleteActionHelper_MoveCard_136__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_136__Fun(global::model.Zone tableZone, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.tableZone = tableZone;
			this.player = player;
			this.moveCardDeferred = moveCardDeferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object success1) {
			global::logic.Promise<bool> sucessCheckRestorePassStatePromise = global::logic.Promise<object>.resolve<bool>(true);
			// A player who had passed and now moves a card goes back to InGame; otherwise the
			// already resolved promise lets the chain continue at once.
			if (global::haxe.lang.Runtime.eq(this.player.State, ( global::model.StateType.Pass ))) {
				sucessCheckRestorePassStatePromise = this._gthis._main.SetPlayerStateAsync(this.player, ( global::model.StateType.InGame ), default(global::haxe.lang.Null<bool>));
			}
			bool differentCardAppeared = false;
			{
				global::logic.ListIterator<global::model.Zone> zoneIterator = this.tableZone.Subzones.iterator();
				while (zoneIterator.hasNext()) {
					global::logic.ListIterator<global::model.Element> elementIterator = zoneIterator.next().Elements.iterator();
					while (elementIterator.hasNext()) {
						global::model.Element element = elementIterator.next();
						// The moved card itself is skipped. The flag is set once another card
						// shares the moved card's value, as every throw-in does, and stays set.
						if (element.Equals(this.actionDescription.ElementToMove)) {
						}
						else if ( !differentCardAppeared ) {
							differentCardAppeared = string.Equals(this.actionDescription.ElementToMove.Parameters.Get("Value"), element.Parameters.Get("Value"));
						}
						else {
							differentCardAppeared = true;
						}
					}
				}
			}
			// The flag is set on the facade before moveCardDeferred resolves, so later stages can
			// read it.
			this._gthis._main.IsDifferentCardAppeared = differentCardAppeared;
			sucessCheckRestorePassStatePromise.then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_158__Fun(this.moveCardDeferred));
			return null;
		}
		
		
		public global::model.Zone tableZone;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	public class CompleteActionHelper_MoveCard_134__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_134__Fun(global::model.Zone zoneFrom, global::model.Zone tableZone, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.zoneFrom = zoneFrom;
			this.tableZone = tableZone;
			this.player = player;
			this.moveCardDeferred = moveCardDeferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// Moves the card between the two fetched zones under the acting player's Id.
		/// </summary>
		public override   object __hx_invoke1_o(double __fn_float1, object zoneTo1) {
			global::model.Zone zoneTo = ( (global::model.Zone) (zoneTo1) );
			this._gthis._model.MoveElementAsync(this.zoneFrom, zoneTo, this.actionDescription.ElementToMove, this.player.Id, this._gthis._main.GameId).then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_136__Fun(this.tableZone, this.player, this.moveCardDeferred, this.actionDescription, this._gthis));
			return null;
		}
		
		
		public global::model.Zone zoneFrom;
		
		public global::model.Zone tableZone;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	public class CompleteActionHelper_MoveCard_132__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_132__Fun(global::model.Zone tableZone, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.tableZone = tableZone;
			this.player = player;
			this.moveCardDeferred = moveCardDeferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// The zones are fetched one after another: the source first, then ZoneTo.
		/// </summary>
		public override   object __hx_invoke1_o(double __fn_float1, object zoneFrom1) {
			global::model.Zone zoneFrom = ( (global::model.Zone) (zoneFrom1) );
			this._gthis._main.GetZoneAsync(this.actionDescription.ZoneTo).then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_134__Fun(zoneFrom, this.tableZone, this.player, this.moveCardDeferred, this.actionDescription, this._gthis));
			return null;
		}
		
		
		public global::model.Zone tableZone;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	public class CompleteActionHelper_MoveCard_192__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_192__Fun(global::logic.Deferred<bool> moveCardDeferred, global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.moveCardDeferred = moveCardDeferred;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// Runs after the card has been returned; the model goes back to GetAction, and both the
		/// move stage and the whole action are settled false.
		/// </summary>
		public override   object __hx_invoke1_o(double __fn_float1, object success1) {
			this._gthis._model.State = global::model.GameState.GetAction;
			this.moveCardDeferred.resolve(false);
			this.deferred.resolve(false);
			return null;
		}
		
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	public class CompleteActionHelper_MoveCard_128__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_128__Fun(string zoneToName, global::model.Zone tableZone, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.zoneToName = zoneToName;
			this.tableZone = tableZone;
			this.player = player;
			this.moveCardDeferred = moveCardDeferred;
			this.deferred = deferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object canMoveCard1) {
			bool canMoveCard = ( ( canMoveCard1 == global::haxe.lang.Runtime.undefined ) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(canMoveCard1) );
			// The move goes ahead only with a target zone name and a true check; otherwise the
			// card is returned.
			if (( !string.Equals(this.actionDescription.ZoneTo, ((string) (null) )) && canMoveCard )) {
				this._gthis._main.GetZoneAsync(this.actionDescription.ZoneFrom).then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_132__Fun(this.tableZone, this.player, this.moveCardDeferred, this.actionDescription, this._gthis));
			}
			else {
				global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat("Can`t move card: ", this.actionDescription.ElementToMove.ToString()), "; zoneTo: "), this.zoneToName), "; canMoveCard: "), global::haxe.lang.Runtime.toString(( canMoveCard ? ( "true" ) : ( "false" ) ))));
				// A missing or empty target becomes "InvalidZoneTo" and the table is logged.
				// Example: one subzone T1 holding card c gives "{Table: {Subzone: T1, Elements:
				// [c, null]}}".
				if ((string.Equals(this.actionDescription.ZoneTo, ((string) (null) )) || string.Equals(this.actionDescription.ZoneTo, ""))) {
					this.actionDescription.ZoneTo = "InvalidZoneTo";
					string text = ( "{Table: " );
					{
						global::logic.ListIterator<global::model.Zone> zoneIterator = this.tableZone.Subzones.iterator();
						while (zoneIterator.hasNext()) {
							global::model.Zone zone = zoneIterator.next();
							text = global::haxe.lang.Runtime.concat(text, global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat("{Subzone: ", zone.Name), ", Elements: ["));
							{
								global::logic.ListIterator<global::model.Element> elementIterator = zone.Elements.iterator();
								while (elementIterator.hasNext()) {
									global::model.Element element = elementIterator.next();
									text = global::haxe.lang.Runtime.concat(text, global::haxe.lang.Runtime.concat(element.ToString(), ", "));
								}
							}
							// A literal "null]" closes each element list, so an empty subzone
							// shows as "[null]".
							text = global::haxe.lang.Runtime.concat(text, "null]}");
						}
					}
					text = global::haxe.lang.Runtime.concat(text, "}");
					global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("Table dump: ", text));
				}
				// The card goes back through the model whether the target was missing or the check
				// failed.
				this._gthis._model.ReturnElementAsync(this.actionDescription).then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_192__Fun(this.moveCardDeferred, this.deferred, this._gthis));
			}
			return null;
		}
		
		
		public string zoneToName;
		
		public global::model.Zone tableZone;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
	public class CompleteActionHelper_MoveCard_124__Fun : global::haxe.lang.Function {
		public CompleteActionHelper_MoveCard_124__Fun(global::model.Zone tableZone, global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.tableZone = tableZone;
			this.players = players;
			this.player = player;
			this.moveCardDeferred = moveCardDeferred;
			this.deferred = deferred;
			this.actionDescription = actionDescription;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// Receives the target subzone name; a name passed as the undefined marker is read from the
		/// numeric parameter.
		/// </summary>
		public override   object __hx_invoke1_o(double __fn_float1, object zoneToName1) {
			string zoneToName = ( ( zoneToName1 == global::haxe.lang.Runtime.undefined ) ? global::haxe.lang.Runtime.toString(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toString(zoneToName1) );
			// Writing ZoneTo changes the shared actionDescription, which
			// CanPlayerMoveCardToZoneAsync and the following callbacks read.
			this.actionDescription.ZoneTo = zoneToName;
			this._gthis.CanPlayerMoveCardToZoneAsync(this.players, this.player, this.tableZone, this.actionDescription).then<object>(new global::gameLogic.durak.CompleteActionHelper_MoveCard_128__Fun(zoneToName, this.tableZone, this.player, this.moveCardDeferred, this.deferred, this.actionDescription, this._gthis));
			return null;
		}
		
		
		public global::model.Zone tableZone;
		
		public global::logic.List<global::model.Player> players;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> moveCardDeferred;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.ActionDescription actionDescription;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
	}
	
	
}
