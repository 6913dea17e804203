/*
 * Prepares a durak table for the first deal and builds the list of card moves open to one player.
 * SetupFirstDealAsync runs a chain of promise continuations: it loads the players, checks manual
 * setup, then either fills hands by hand or deals cards, sets the trump, tops up trumps per
 * player, assigns roles and adds a table subzone. Each async method creates a Deferred and hands
 * it to a function object that captures the arguments and the helper as _gthis. It returns the
 * deferred's promise, and a later continuation resolves it. The steps share the helper's _main and
 * _model, and _main is cleared once the first deal resolves. The SetupActionsHelper continuations
 * chain hand zone, table limit and trump into MoveCard actions and player state updates.
 */
using System;
using haxe.lang;
namespace gameLogic.durak{
	public sealed class SetupTableHelper : haxe.lang.HxObject{
		/// <summary>
		/// Leaves _main and _model null, so SetupFirstDealAsync returns null until _main is
		/// assigned, for example through __hx_setField.
		/// </summary>
		public SetupTableHelper(haxe.lang.EmptyObject empty){
		}
		/// <summary>
		/// Stores the facade and model that every setup step below reads through _gthis.
		/// </summary>
		public SetupTableHelper(DurakFacade main, model.Model model){
			gameLogic.durak.SetupTableHelper.__hx_ctor_gameLogic_durak_SetupTableHelper(this, main, model);
		}
		public static void __hx_ctor_gameLogic_durak_SetupTableHelper(gameLogic.durak.SetupTableHelper __hx_this, DurakFacade main, model.Model model){
			__hx_this._main = main;
			__hx_this._model = model;
		}
		/// <summary>
		/// lastFoolId null selects the plain role setup, otherwise the fool-based one. The promise
		/// resolves with SetupHands' bool on the manual path and with true at the end of the
		/// dealing path.
		/// </summary>
		public logic.Promise<bool> SetupFirstDealAsync(logic.ManualSetup manualSetup, string lastFoolId){
			gameLogic.durak.SetupTableHelper _gthis = this;
			if ((this._main == null)){
				return null;
			}
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			// Loads every player of the game; that continuation drives the rest of the chain and
			// finally resolves deferred.
			this._model.GetAllPlayersAsync(this._main.GameId).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_34__Fun(manualSetup, lastFoolId, deferred, _gthis)) ));
			// This extra step runs after deferred resolves, drops the facade reference and passes
			// the bool through unchanged.
			return deferred.promise().then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_87__Fun(_gthis)) ));
		}
		
		public logic.Promise<bool> DealCardsWithoutRolesAsync(logic.List<model.Player> players){
			gameLogic.durak.SetupTableHelper _gthis = this;
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			logic.List<logic.Promise<model.Zone>> hands = new logic.List<logic.Promise<model.Zone>>();
			{
				logic.ListIterator<model.Player> _g = players.iterator();
				while (_g.hasNext()){
					model.Player player = _g.next();
					// All lookups start before any is awaited; Promise.all then waits for every
					// one.
					hands.Add(this._main.GetZoneAsync(player.Zones.Get("Hand")));
				}
			}
			logic.Promise<object>.all<model.Zone>(hands).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_DealCardsWithoutRolesAsync_105__Fun(deferred, _gthis)) ));
			return deferred.promise();
		}
		
		/// <summary>
		/// Reads the "Deck" zone; the continuation gets it with the players and resolves deferred.
		/// </summary>
		public logic.Promise<bool> SetupTrumpAsync(logic.List<model.Player> players){
			gameLogic.durak.SetupTableHelper _gthis = this;
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			this._main.GetZoneAsync("Deck").then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupTrumpAsync_149__Fun(players, deferred, _gthis)) ));
			return deferred.promise();
		}
		
		/// <summary>
		/// Awaits FindPlayerWithTheLessTrumpAsync first, then passes its player along with the list
		/// to the continuation that resolves deferred.
		/// </summary>
		public logic.Promise<bool> SetupPlayersRolesAsync(logic.List<model.Player> players){
			gameLogic.durak.SetupTableHelper _gthis = this;
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			this.FindPlayerWithTheLessTrumpAsync(players).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupPlayersRolesAsync_195__Fun(players, deferred, _gthis)) ));
			return deferred.promise();
		}
		
		/// <summary>
		/// Reads the "Trump" game data of the current game; the continuation receives it with the
		/// players and resolves deferred with a model.Player.
		/// </summary>
		public logic.Promise<model.Player> FindPlayerWithTheLessTrumpAsync(logic.List<model.Player> players){
			gameLogic.durak.SetupTableHelper _gthis = this;
			logic.Deferred<model.Player> deferred = new logic.Deferred<model.Player>();
			this._model.GetGameDataAsync("Trump", this._main.GameId).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_FindPlayerWithTheLessTrumpAsync_258__Fun(players, deferred, _gthis)) ));
			return deferred.promise();
		}
		
		/// <summary>
		/// Assigns roles and states around the loser of the previous game: that player defends, and
		/// one other player attacks.
		/// </summary>
		public logic.Promise<bool> SetupPlayersRolesWithFoolAsync(logic.List<model.Player> players, string lastFoolId){
			model.Player lastFool = null;
			{
				logic.ListIterator<model.Player> _g = players.iterator();
				while (_g.hasNext()){
					model.Player player = _g.next();
					// String.Equals is ordinal, and the first match wins.
					if (global::System.String.Equals(player.Id, lastFoolId)){
						lastFool = player;
						break;
					}
				}
			}
			// An unknown id falls back to the plain role setup, so the caller gets that method's
			// promise directly.
			if ((lastFool == null)){
				logic.Logger.WriteLine(haxe.lang.Runtime.concat("Fool not found by id: ", lastFoolId));
				return this.SetupPlayersRolesAsync(players);
			}
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			// map holds roles and z_map holds states, both keyed by player id. Later Set calls
			// overwrite earlier ones, which is how the fool's and the attacker's entries replace
			// the defaults.
			logic.Dictionary<string, string> map = new logic.Dictionary<string, string>();
			logic.Dictionary<string, string> z_map = new logic.Dictionary<string, string>();
			logic.List<logic.Promise<bool>> arrayTasks = new logic.List<logic.Promise<bool>>();
			{
				logic.ListIterator<model.Player> _g1 = players.iterator();
				while (_g1.hasNext()){
					model.Player player1 = _g1.next();
					// Only players still in the game get the Pending/Pass defaults.
					if (!player1.IsEnded){
						map.Set(player1.Id, model.RoleType.Pending);
						z_map.Set(player1.Id, model.StateType.Pass);
					}
				}
			}
			// The fool gets Defender/InGame whether or not IsEnded is set.
			map.Set(lastFool.Id, model.RoleType.Defender);
			z_map.Set(lastFool.Id, model.StateType.InGame);
			// Both start at the fool. Each step moves attacker to the next in-game player and
			// keeps the previous one in defender, so defender ends as the player whose next is the
			// fool.
			model.Player defender = lastFool;
			model.Player attacker = lastFool;
			int _g11 = 0;
			int _g2 = players.Count;
			// The count of players bounds the walk. If it does not come back to the fool within
			// that many steps, nobody is given Attacker.
			while (_g11 < _g2){
				_g11++;
				attacker = this._main.GetFirstNextPlayerInGame(attacker, players);
				// Example: A, B and C are in game and the fool is B. If the steps yield C, then A,
				// then B, defender is A when B comes back, so A becomes Attacker. If the first
				// step already returns the fool, defender is still the fool, and its Defender
				// entries are replaced by Attacker.
				if ((attacker == lastFool)){
					map.Set(defender.Id, model.RoleType.Attacker);
					z_map.Set(defender.Id, model.StateType.InGame);
					break;
				}
				defender = attacker;
			}
			{
				// Two writes per player: the role through the model and the state through the
				// facade. All of them are awaited together before the continuation resolves
				// deferred.
				logic.ListIterator<model.Player> _g3 = players.iterator();
				while (_g3.hasNext()){
					model.Player player2 = _g3.next();
					arrayTasks.Add(this._model.SetPlayerRoleAsync(player2, map.Get(player2.Id), this._main.GameId));
					arrayTasks.Add(this._main.SetPlayerStateAsync(player2, z_map.Get(player2.Id), default(haxe.lang.Null<bool>)));
				}
			}
			logic.Promise<object>.all<bool>(arrayTasks).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupPlayersRolesWithFoolAsync_371__Fun(deferred)) ));
			return deferred.promise();
		}
		
		/// <summary>
		/// Decides per player whether an extra trump applies. It resolves false at once when it
		/// does not; otherwise it reads the trump data and leaves the rest to the continuation.
		/// </summary>
		public logic.Promise<bool> CheatTrumpCardForUltraLoser(model.Player player){
			gameLogic.durak.SetupTableHelper _gthis = this;
			logic.Deferred<bool> deferred = new logic.Deferred<bool>();
			// Example: LosesInRow 3 with MaxLosesInRow 3 qualifies. LosesInRow 0 with
			// MaxLosesInRow 0 does not, because the > 0 check comes first. The second branch
			// applies only when the config flag is on and the player had no trump in the last
			// deal.
			if (((player.LosesInRow > 0) && (player.LosesInRow >= player.MaxLosesInRow)) || (((!player.WasTrumpInLastDeal && gameLogic.durak.Configs.GetAddTrumpIfThereWasNoTrumpInTheLastDeal()))))
			{
				logic.Logger.WriteLine(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat("Add a trump; LosesInRow: ", haxe.lang.Runtime.toString(((object) (player.LosesInRow) ))), "; player.MaxLosesInRow: "), haxe.lang.Runtime.toString(((object) (player.MaxLosesInRow) ))), "; player.WasTrumpInLastDeal: "), haxe.root.Std.@string(((object) (player.WasTrumpInLastDeal) ))));
				this._model.GetGameDataAsync("Trump", this._main.GameId).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_CheatTrumpCardForUltraLoser_391__Fun(player, deferred, _gthis)) ));
			}
			else {
				deferred.resolve(false);
			}
			return deferred.promise();
		}
		
		/// <summary>
		/// Read by every step; set to null when SetupFirstDealAsync resolves.
		/// </summary>
		public DurakFacade _main;
		
		public model.Model _model;
		
		public haxe.lang.Function _getZoneCallback;
		
		/// <summary>
		/// Writes a field chosen by name hash and casts the value, so a value of the wrong type
		/// throws InvalidCastException. Unknown hashes go to the base class.
		/// </summary>
		public override object __hx_setField(string @field, int hash, object value, bool handleProperties){
			switch (hash){
				case 1969921096:
				{
					this._getZoneCallback = ((haxe.lang.Function) (value) );
					return value;
				}
				
				
				case 138373866:
				{
					this._model = ((model.Model) (value) );
					return value;
				}
				
				
				case 2070369304:
				{
					this._main = ((DurakFacade) (value) );
					return value;
				}
				
				
				default:
				{
					return base.__hx_setField(@field, hash, value, handleProperties);
				}
				
			}
		}
		
		
		/// <summary>
		/// A method name yields a Closure bound to this helper, and a field name yields its current
		/// value.
		/// </summary>
		public override object __hx_getField(string @field, int hash, bool throwErrors, bool isCheck, bool handleProperties){
			switch (hash){
				case 1079995971:
				{
					return new haxe.lang.Closure(this, "CheatTrumpCardForUltraLoser", 1079995971);
				}
				
				
				case 84056008:
				{
					return new haxe.lang.Closure(this, "SetupPlayersRolesWithFoolAsync", 84056008);
				}
				
				
				case 1561995692:
				{
					return new haxe.lang.Closure(this, "FindPlayerWithTheLessTrumpAsync", 1561995692);
				}
				
				
				case 1718431540:
				{
					return new haxe.lang.Closure(this, "SetupPlayersRolesAsync", 1718431540);
				}
				
				
				case 117521727:
				{
					return new haxe.lang.Closure(this, "SetupTrumpAsync", 117521727);
				}
				
				
				case 2145926640:
				{
					return new haxe.lang.Closure(this, "DealCardsWithoutRolesAsync", 2145926640);
				}
				
				
				case 1495109085:
				{
					return new haxe.lang.Closure(this, "SetupFirstDealAsync", 1495109085);
				}
				
				
				case 1969921096:
				{
					return this._getZoneCallback;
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
					return base.__hx_getField(@field, hash, throwErrors, isCheck, handleProperties);
				}
				
			}
		}
		
		
		/// <summary>
		/// Calls a method chosen by hash with untyped arguments; string arguments go through
		/// Runtime.toString.
		/// </summary>
		public override object __hx_invokeField(string @field, int hash, haxe.root.Array dynargs){
			switch (hash){
				case 1079995971:
				{
					return this.CheatTrumpCardForUltraLoser(((model.Player) (dynargs[0]) ));
				}
				
				
				case 84056008:
				{
					return this.SetupPlayersRolesWithFoolAsync(((logic.List<model.Player>) (dynargs[0]) ), haxe.lang.Runtime.toString(dynargs[1]));
				}
				
				
				case 1561995692:
				{
					return this.FindPlayerWithTheLessTrumpAsync(((logic.List<model.Player>) (dynargs[0]) ));
				}
				
				
				case 1718431540:
				{
					return this.SetupPlayersRolesAsync(((logic.List<model.Player>) (dynargs[0]) ));
				}
				
				
				case 117521727:
				{
					return this.SetupTrumpAsync(((logic.List<model.Player>) (dynargs[0]) ));
				}
				
				
				case 2145926640:
				{
					return this.DealCardsWithoutRolesAsync(((logic.List<model.Player>) (dynargs[0]) ));
				}
				
				
				case 1495109085:
				{
					return this.SetupFirstDealAsync(((logic.ManualSetup) (dynargs[0]) ), haxe.lang.Runtime.toString(dynargs[1]));
				}
				
				
				default:
				{
					return base.__hx_invokeField(@field, hash, dynargs);
				}
				
			}
		}
		
		
		/// <summary>
		/// Adds this class's three field names before the base class adds its own.
		/// </summary>
		public override void __hx_getFields(haxe.root.Array<object> baseArr){
			baseArr.push("_getZoneCallback");
			baseArr.push("_model");
			baseArr.push("_main");
			base.__hx_getFields(baseArr);
		}
	}
}





namespace gameLogic.durak{
	/// <summary>
	/// Last step of action setup when the table already holds cards. From the table limit and the
	/// trump, it finds which hand cards can be played, queues state updates and then hands
	/// everything to the final continuation.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_115__Fun : haxe.lang.Function{
		public SetupActionsHelper_SetupAvailableActionsForPlayerAsync_115__Fun(model.Zone tableZone, logic.List<model.Player> players, model.Zone playerZone, model.Player player, int maxCardsOnTable, bool isPlayerDefends, bool isPlayerAttacks, logic.Deferred<bool> deferred, logic.List<model.ActionDescription> actions, SetupActionsHelper _gthis) : base(1, 0){
			this.tableZone = tableZone;
			this.players = players;
			this.playerZone = playerZone;
			this.player = player;
			this.maxCardsOnTable = maxCardsOnTable;
			this.isPlayerDefends = isPlayerDefends;
			this.isPlayerAttacks = isPlayerAttacks;
			this.deferred = deferred;
			this.actions = actions;
			this._gthis = _gthis;
		}
		
		public model.Zone tableZone;
		
		public logic.List<model.Player> players;
		
		public model.Zone playerZone;
		
		public model.Player player;
		
		public int maxCardsOnTable;
		
		public bool isPlayerDefends;
		
		public bool isPlayerAttacks;
		
		public logic.Deferred<bool> deferred;
		
		public logic.List<model.ActionDescription> actions;
		
		public gameLogic.durak.SetupActionsHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The "Trump" game data value; it is passed to IsDefenderCardCanBeatCard as the third
			// argument.
			string thrownCard = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toString(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toString(__fn_dyn1)));
			bool needToTake = true;
			// Example: max 6 and six subzones on the table. If the sixth is empty, needToTake
			// stays true. If it holds a card, needToTake is false: the attacker gets no MoveCard
			// actions and is set to Pass below.
			if ((( isPlayerAttacks ) && ( tableZone.Subzones.Count == maxCardsOnTable ))){
				needToTake = ( tableZone.Subzones.Get(maxCardsOnTable - 1).Elements.Count == 0 );
			}
			string playerCardsText = "";
			{
				logic.ListIterator<model.Element> _g = playerZone.Elements.iterator();
				while (_g.hasNext()){
					model.Element card = _g.next();
					playerCardsText = haxe.lang.Runtime.concat(playerCardsText, haxe.lang.Runtime.concat(card.ToString(), "\n"));
				}
			}
			logic.Logger.WriteLine(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat(haxe.lang.Runtime.concat("SetupAvailableActionsForPlayerAsync: ", player.Id), "; ZoneHandElements: "), playerCardsText));
			bool calculateDefenderState = false;
			logic.List<logic.Promise<bool>> playersStatsUpdatingTask = new logic.List<logic.Promise<bool>>();
			bool isAnyPlayerTookAll = false;
			// Only attackers scan for a TakeAll player, and the scan stops at the first one found.
			if (( isPlayerAttacks )){
				{
					logic.ListIterator<model.Player> _g1 = players.iterator();
					while (_g1.hasNext()){
						model.Player otherPlayer = _g1.next();
						if (global::System.String.Equals(otherPlayer.State, model.StateType.TakeAll)){
							isAnyPlayerTookAll = true;
							break;
						}
					}
				}
			}
			// Players who have ended or already chose TakeAll get no moves.
			if ((( needToTake ) && ( !player.IsEnded && !global::System.String.Equals(player.State, model.StateType.TakeAll)))){
				{
					logic.ListIterator<model.Element> _g11 = playerZone.Elements.iterator();
					while (_g11.hasNext()){
						model.Element handCard = _g11.next();
						{
							logic.ListIterator<model.Zone> _g12 = tableZone.Subzones.iterator();
							while (_g12.hasNext()){
								model.Zone subzone = _g12.next();
								logic.ListIterator<model.Element> _g2 = subzone.Elements.iterator();
								while (_g2.hasNext()){
									model.Element card1 = _g2.next();
									string zoneName = null;
									// Attacker branch: any table card of equal value allows a move
									// to the table zone itself. One action is added per match, so
									// a hand card matching two table cards is listed twice.
									if ((( isPlayerAttacks ) && ( this._gthis._main.CompareCardsByValue(handCard, card1) == 0 ))){
										zoneName = tableZone.Name;
									}
									else {
										// Defender branch runs only when the attacker branch did
										// not match, and only for subzones with exactly one card.
										// A transfer check is queued for every such pair, whether
										// or not the card beats.
										if ((( isPlayerDefends ) && ( subzone.Elements.Count == 1 ))){
											calculateDefenderState = true;
											playersStatsUpdatingTask.Add(this._gthis._main.CanDefenderTransferCardAsync(player, players, tableZone, handCard).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_165__Fun(tableZone, playerZone, handCard, player, actions, _gthis)) )));
											if (( this._gthis._main.IsDefenderCardCanBeatCard(handCard, card1, thrownCard) )){
												zoneName = subzone.Name;
											}
										}
									}
									// zoneName stays null when neither branch found a target, and
									// then no action is added.
									if (!global::System.String.Equals(zoneName, default(string))){
										model.ActionDescription actionDescription = model.ActionDescription.InstanceWithElement("MoveCard", handCard, playerZone.Name, zoneName, player.Id, this._gthis._main.CurrentRound);
										actions.Add(actionDescription);
									}
								}
							}
						}
					}
				}
				// Moves an attacker to InGame when it is not already and the facade reports
				// IsDifferentCardAppeared.
				if ((( isPlayerAttacks ) && (((!global::System.String.Equals(player.State, model.StateType.InGame) && ( this._gthis._main.IsDifferentCardAppeared ))) ))){
					playersStatsUpdatingTask.Add(this._gthis._main.SetPlayerStateAsync(player, model.StateType.InGame, default(haxe.lang.Null<bool>)));
				}
				// With nobody in TakeAll, the flag is recomputed from the table: it is true when
				// every subzone holds two cards or none. Example: subzones with 2, 2 and 0 cards
				// give 3 of 3, so true; a subzone with one card keeps it false.
				if ((!isAnyPlayerTookAll)){
					int subzonesWithSingleCardCount = 0;
					{
						logic.ListIterator<model.Zone> _g13 = tableZone.Subzones.iterator();
						while (_g13.hasNext()){
							model.Zone subzone1 = _g13.next();
							if ((subzone1.Elements.Count == 2 || subzone1.Elements.Count == 0)){
								subzonesWithSingleCardCount++;
							}
						}
					}
					isAnyPlayerTookAll = (subzonesWithSingleCardCount == tableZone.Subzones.Count);
				}
			}
			// The Pass update chains into a continuation that also receives the table and the
			// player.
			if (!needToTake){
				playersStatsUpdatingTask.Add(this._gthis._main.SetPlayerStateAsync(player, model.StateType.Pass, default(haxe.lang.Null<bool>)).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_216__Fun(tableZone, player, _gthis)) )));
			}
			// Waits for every queued state and transfer task, then passes the flags and actions
			// on. deferred is resolved there, not in this method.
			logic.Promise<object>.all<bool>(playersStatsUpdatingTask).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_224__Fun(player, isPlayerDefends, isPlayerAttacks, calculateDefenderState, deferred, isAnyPlayerTookAll, actions, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Middle step: reads the table limit, then fetches the trump before the final step.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_113__Fun : haxe.lang.Function{
		public SetupActionsHelper_SetupAvailableActionsForPlayerAsync_113__Fun(model.Zone tableZone, logic.List<model.Player> players, model.Zone playerZone, model.Player player, bool isPlayerDefends, bool isPlayerAttacks, logic.Deferred<bool> deferred, logic.List<model.ActionDescription> actions, SetupActionsHelper _gthis) : base(1, 0){
			this.tableZone = tableZone;
			this.players = players;
			this.playerZone = playerZone;
			this.player = player;
			this.isPlayerDefends = isPlayerDefends;
			this.isPlayerAttacks = isPlayerAttacks;
			this.deferred = deferred;
			this.actions = actions;
			this._gthis = _gthis;
		}
		
		public model.Zone tableZone;
		
		public logic.List<model.Player> players;
		
		public model.Zone playerZone;
		
		public model.Player player;
		
		public bool isPlayerDefends;
		
		public bool isPlayerAttacks;
		
		public logic.Deferred<bool> deferred;
		
		public logic.List<model.ActionDescription> actions;
		
		public gameLogic.durak.SetupActionsHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The limit may arrive as a double or as a boxed value; both are converted to int.
			int maxCardsOnTable = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((int) (__fn_float1) )) : (global::haxe.lang.Runtime.toInt(__fn_dyn1)));
			this._gthis._model.GetGameDataAsync("Trump", this._gthis._main.GameId).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_115__Fun(tableZone, players, playerZone, player, maxCardsOnTable, isPlayerDefends, isPlayerAttacks, deferred, actions, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// First step of action setup: receives the player's zone and picks a path by whether the table
	/// is empty.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_94__Fun : haxe.lang.Function{
		public SetupActionsHelper_SetupAvailableActionsForPlayerAsync_94__Fun(model.Zone tableZone, logic.List<model.Player> players, model.Player player, logic.Deferred<bool> deferred, SetupActionsHelper _gthis) : base(1, 0){
			this.tableZone = tableZone;
			this.players = players;
			this.player = player;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public model.Zone tableZone;
		
		public logic.List<model.Player> players;
		
		public model.Player player;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupActionsHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// This zone is the one passed on as playerZone and searched for cards to play.
			model.Zone zone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			logic.List<model.ActionDescription> actions = new logic.List<model.ActionDescription>();
			// ThrowUp counts as attacking in the later steps, but on an empty table only Attacker
			// gets moves.
			bool isPlayerAttacks = player.Roles.Contains(model.RoleType.Attacker) || player.Roles.Contains(model.RoleType.ThrowUp);
			bool isPlayerDefends = player.Roles.Contains(model.RoleType.Defender);
			// Empty table: every card in the zone becomes a MoveCard to the table for an Attacker.
			// Other roles finish with an empty list.
			if (( tableZone.IsEmpty )){
				if (player.Roles.Contains(model.RoleType.Attacker)){
					{
						logic.ListIterator<model.Element> _g = zone.Elements.iterator();
						while (_g.hasNext()){
							model.Element card = _g.next();
							model.ActionDescription actionDescription = model.ActionDescription.InstanceWithElement("MoveCard", card, zone.Name, tableZone.Name, player.Id, this._gthis._main.CurrentRound);
							actions.Add(actionDescription);
						}
					}
				}
				this._gthis._main.CompleteActionsSetupForPlayerAsync(player, actions).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_106__Fun(deferred)) ));
			}
			else {
				// The limit is requested with the flag false; the continuation carries everything
				// forward.
				this._gthis._main.GetMaxCardsOnTableAsync(tableZone, players, false).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_113__Fun(tableZone, players, zone, player, isPlayerDefends, isPlayerAttacks, deferred, actions, _gthis)) ));
			}
			return default(object);
		}
		
	}
}





namespace gameLogic.durak{
	/// <summary>
	/// Manual path end: resolves with SetupHands' own result.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_40__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_40__Fun(logic.Deferred<bool> deferred) : base(1, 0){
			this.deferred = deferred;
		}
		
		public logic.Deferred<bool> deferred;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool success = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			deferred.resolve(success);
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Last step of the dealing path: the returned table zone is not used, and the result is always
	/// true.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_74__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_74__Fun(logic.Deferred<bool> deferred) : base(1, 0){
			this.deferred = deferred;
		}
		
		public logic.Deferred<bool> deferred;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone tableZone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			deferred.resolve(true);
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Adds a subzone to the loaded table zone before the final resolve.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_72__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_72__Fun(logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone table = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			this._gthis._main.AddSubzoneToTableAsync(table).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_74__Fun(deferred)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Runs after role setup, ignoring its bool, and loads the "Table" zone by name.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_70__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_70__Fun(logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool success = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			this._gthis._model.GetZoneByNameAsync("Table", this._gthis._main.GameId).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_72__Fun(deferred, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Runs after every trump top-up, ignoring their results, and picks the role setup.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_56__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_56__Fun(logic.List<model.Player> players, string lastFoolId, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.lastFoolId = lastFoolId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public string lastFoolId;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			global::haxe.root.Array<bool> results = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) )))) ) : ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) )))) ));
			logic.Promise<bool> promise = logic.Promise<object>.resolve<bool>(true);
			// default(string) is null, so only a missing id takes the plain role path.
			if ((( lastFoolId == default(string) ))){
				logic.Logger.WriteLine("Last fool id is null");
				promise = this._gthis.SetupPlayersRolesAsync(players);
			}
			else {
				promise = this._gthis.SetupPlayersRolesWithFoolAsync(players, lastFoolId);
			}
			promise.then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_70__Fun(deferred, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Runs after SetupTrumpAsync and starts CheatTrumpCardForUltraLoser for every player at once.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_49__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_49__Fun(logic.List<model.Player> players, string lastFoolId, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.lastFoolId = lastFoolId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public string lastFoolId;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool success = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			logic.List<logic.Promise<bool>> tasks = new logic.List<logic.Promise<bool>>();
			{
				logic.ListIterator<model.Player> _g = players.iterator();
				while (_g.hasNext()){
					model.Player player = _g.next();
					tasks.Add(this._gthis.CheatTrumpCardForUltraLoser(player));
				}
			}
			logic.Promise<object>.all<bool>(tasks).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_56__Fun(players, lastFoolId, deferred, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Runs after dealing, ignoring its bool, and sets up the trump next.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_47__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_47__Fun(logic.List<model.Player> players, string lastFoolId, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.lastFoolId = lastFoolId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public string lastFoolId;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool success = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			this._gthis.SetupTrumpAsync(players).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_49__Fun(players, lastFoolId, deferred, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Chooses between manual hands and dealing by the IsActive result.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_36__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_36__Fun(logic.List<model.Player> players, logic.ManualSetup manualSetup, string lastFoolId, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.manualSetup = manualSetup;
			this.lastFoolId = lastFoolId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public logic.ManualSetup manualSetup;
		
		public string lastFoolId;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool isManuelSetup = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			// The manual path skips trump, roles and the table subzone, and deferred gets
			// SetupHands' bool.
			if (( isManuelSetup )){
				this.manualSetup.SetupHands().then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_40__Fun(deferred)) ));
			}
			else {
				this._gthis.DealCardsWithoutRolesAsync(players).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_47__Fun(players, lastFoolId, deferred, _gthis)) ));
			}
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// First continuation: receives the players list and asks whether manual setup is active.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_34__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_34__Fun(logic.ManualSetup manualSetup, string lastFoolId, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.manualSetup = manualSetup;
			this.lastFoolId = lastFoolId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.ManualSetup manualSetup;
		
		public string lastFoolId;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			logic.List<model.Player> players = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((logic.List<model.Player>) ((object) (__fn_float1)) )) : (( (logic.List<model.Player>) (__fn_dyn1) )));
			this.manualSetup.IsActive().then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupFirstDealAsync_36__Fun(players, manualSetup, lastFoolId, deferred, _gthis)) ));
			return default(object);
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Attached to the outer promise of SetupFirstDealAsync, so it runs after the chain has
	/// resolved.
	/// </summary>
	public class SetupTableHelper_SetupFirstDealAsync_87__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupFirstDealAsync_87__Fun(SetupTableHelper _gthis) : base(1, 0){
			this._gthis = _gthis;
		}
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool result = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			// After this, SetupFirstDealAsync on the same helper returns null.
			_gthis._main = null;
			return result;
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Runs once the deck and every zone are saved; their bools are ignored and true is resolved.
	/// </summary>
	public class SetupTableHelper_DealCardsWithoutRolesAsync_129__Fun : haxe.lang.Function{
		public SetupTableHelper_DealCardsWithoutRolesAsync_129__Fun(logic.Deferred<bool> deferred) : base(1, 0){
			this.deferred = deferred;
		}
		
		public logic.Deferred<bool> deferred;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			global::haxe.root.Array<bool> results = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) )))) ) : ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) )))) ));
			deferred.resolve(true);
			return true;
		}
		
	}
}




namespace gameLogic.durak{
	/// <summary>
	/// Deals cards from the deck into the given zones in memory, then saves them.
	/// </summary>
	public class SetupTableHelper_DealCardsWithoutRolesAsync_107__Fun : haxe.lang.Function{
		public SetupTableHelper_DealCardsWithoutRolesAsync_107__Fun(global::haxe.root.Array<object> playersZones, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.playersZones = playersZones;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public global::haxe.root.Array<object> playersZones;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone deck = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			int i = 0;
			// Total cards dealt: PlayerCardsCount per zone.
			int _g1 = this._gthis._main.PlayerCardsCount * playersZones.length;
			while (( i < _g1 )){
				// Cards go out in blocks, not round-robin. With PlayerCardsCount 6 and 3 zones, i
				// 0 to 5 fill zone 0, 6 to 11 fill zone 1 and 12 to 17 fill zone 2.
				int playerIndex = ((int) (global::System.Math.Floor(( i++ )/((double) (this._gthis._main.PlayerCardsCount)))));
				// Takes the last element of the deck list each time.
				model.Element card = deck.Elements.Get(( deck.Elements.Count - 1 ));
				deck.Elements.Remove(card);
				((model.Zone) (playersZones[playerIndex]) ).Elements.Add(card);
			}
			logic.List<logic.Promise<bool>> resultTasks = new logic.List<logic.Promise<bool>>();
			// The deck and all zones are saved together and awaited as one group.
			resultTasks.Add(this._gthis._model.UpdateZoneAsync(deck, this._gthis._main.GameId));
			{
				int _g2 = 0;
				int _g11 = playersZones.length;
				while (( _g2 < _g11 )){
					int i1 = ( _g2 )++;
					model.Zone zone = ( (model.Zone) (playersZones[i1]) );
					resultTasks.Add(this._gthis._model.UpdateZoneAsync(zone, this._gthis._main.GameId));
				}
			}
			logic.Promise<object>.all<bool>(resultTasks).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_DealCardsWithoutRolesAsync_129__Fun(deferred)) ));
			// This return value is not the outcome; callers get it through deferred.
			return true;
		}
		
	}
}
