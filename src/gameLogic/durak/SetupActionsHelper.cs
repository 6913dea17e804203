/*
 * Works out which actions each player may take in the current turn and reports them to
 * DurakFacade. SetupAvailableActionsAsync sets the model to GameState.Wait and loads every player
 * and the "Table" zone. It logs the table's elements, starts per-player setup for all players and
 * waits for them, tells the model setup is complete, and finally clears IsDifferentCardAppeared
 * and drops _main. Per-player setup skips ended and Pending players and makes ThrowUp players
 * other than the defender's neighbour pass. Everyone else gets a list of MoveCard, Pass or TakeAll
 * descriptions handed to CompleteActionsSetupForPlayerAsync. The __hx_ members expose _main,
 * _model and the three methods by hash.
 */
using System;
using haxe.lang;
using Array = System.Array;
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// _main is set by the constructor and cleared at the end of each full
	/// SetupAvailableActionsAsync run; _model stays for the object's lifetime.
	/// </summary>
	public sealed class SetupActionsHelper : global::haxe.lang.HxObject{
		/// <summary>
		/// This constructor skips initialization and leaves both fields null, so
		/// SetupAvailableActionsAsync returns null until _main is assigned.
		/// </summary>
		public    SetupActionsHelper(global::haxe.lang.EmptyObject empty){
			unchecked{
			}
			
		}
		
		
		public    SetupActionsHelper(global::gameLogic.durak.DurakFacade main, global::model.Model model){
			unchecked{
				#line 5 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::gameLogic.durak.SetupActionsHelper.__hx_ctor_gameLogic_durak_SetupActionsHelper(this, main, model);
			}
			
		}
		
		
		/// <summary>
		/// Stores both collaborators. Because _main is nulled after a completed pass, each
		/// assignment of _main allows one SetupAvailableActionsAsync run.
		/// </summary>
		public static    void __hx_ctor_gameLogic_durak_SetupActionsHelper(global::gameLogic.durak.SetupActionsHelper __hx_this, global::gameLogic.durak.DurakFacade main, global::model.Model model){
			unchecked{
				#line 6 "src/gameLogic/durak/SetupActionsHelper.hx"
				__hx_this._main = main;
				#line 7 "src/gameLogic/durak/SetupActionsHelper.hx"
				__hx_this._model = model;
			}
			
		}
		
		
		/// <summary>
		/// The returned promise completes after the chain players, then table zone, then per-player
		/// setup, then ActionsSetupCompletedAsync, then the final reset.
		/// </summary>
		public   global::logic.Promise<bool> SetupAvailableActionsAsync(){
			unchecked{
				#line 10 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::gameLogic.durak.SetupActionsHelper _gthis = this;
				#line 11 "src/gameLogic/durak/SetupActionsHelper.hx"
				// A null _main means no setup runs, and the caller receives null rather than a
				// resolved promise.
				if (( this._main == null )) {
					#line 13 "src/gameLogic/durak/SetupActionsHelper.hx"
					return default(global::logic.Promise<bool>);
				}
				
				#line 18 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.Logger.WriteLine("SetupAvailableActions begin");
				#line 20 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
				#line 21 "src/gameLogic/durak/SetupActionsHelper.hx"
				// State becomes Wait before any asynchronous work starts, so it is already set
				// while the action lists are built.
				this._model.State = global::model.GameState.Wait;
				#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
				// Players are loaded for the current GameId; the rest of the work happens in the
				// chained steps.
				this._model.GetAllPlayersAsync(this._main.GameId).then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsAsync_37__Fun(deferred, _gthis));
				#line 60 "src/gameLogic/durak/SetupActionsHelper.hx"
				// The caller's promise is deferred's promise continued by the reset step, so
				// IsDifferentCardAppeared is cleared and _main dropped only after
				// ActionsSetupCompletedAsync settles.
				return deferred.promise().then<bool>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsAsync_66__Fun(_gthis));
			}
			
		}
		
		
		/// <summary>
		/// Builds one player's actions. Skipped players get a promise already resolved to true,
		/// non-neighbour ThrowUp players get the SetPlayerStateAsync promise, and everyone else
		/// gets deferred's promise, which the hand-zone steps resolve.
		/// </summary>
		public   global::logic.Promise<bool> SetupAvailableActionsForPlayerAsync(global::model.Player player, global::logic.List<global::model.Player> players, global::model.Zone tableZone){
			unchecked{
				#line 64 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::gameLogic.durak.SetupActionsHelper _gthis = this;
				#line 65 "src/gameLogic/durak/SetupActionsHelper.hx"
				// Ended and Pending players receive no action list and no
				// CompleteActionsSetupForPlayerAsync call.
				if (( string.Equals(player.State, global::model.StateType.Ended) || player.Roles.Contains(global::model.RoleType.Pending) )) {
					#line 66 "src/gameLogic/durak/SetupActionsHelper.hx"
					return global::logic.Promise<object>.resolve<bool>(true);
				}
				
				#line 79 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
				#line 81 "src/gameLogic/durak/SetupActionsHelper.hx"
				// Of the ThrowUp players, only the defender's neighbour keeps acting. Example:
				// with seating D, A, B where both A and B are ThrowUp and A is active, A gets
				// actions and B is set to Pass.
				if (( player.Roles.Contains(global::model.RoleType.ThrowUp) && ! (string.Equals(this.GetDefendersNeighbor(players).Id, player.Id)) )) {
					#line 83 "src/gameLogic/durak/SetupActionsHelper.hx"
					// This completion with an empty list is not awaited; the returned promise
					// follows only the change to Pass.
					this._main.CompleteActionsSetupForPlayerAsync(player, new global::logic.List<global::model.ActionDescription>());
					#line 84 "src/gameLogic/durak/SetupActionsHelper.hx"
					return this._main.SetPlayerStateAsync(player, global::model.StateType.Pass, default(global::haxe.lang.Null<bool>));
				}
				
				#line 87 "src/gameLogic/durak/SetupActionsHelper.hx"
				// The hand is looked up through the model by the player's "Hand" zone id in the
				// current game, and list building continues in the callback.
				this._model.GetZoneByNameAsync(((string) (player.Zones.Get("Hand")) ), this._main.GameId).then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_94__Fun(tableZone, players, player, deferred, _gthis));
				#line 222 "src/gameLogic/durak/SetupActionsHelper.hx"
				return deferred.promise();
			}
			
		}
		
		
		/// <summary>
		/// Walks forward from the defender with _main.GetNextPlayer and returns the first player
		/// who is still in the game or ended during the current round.
		/// </summary>
		public   global::model.Player GetDefendersNeighbor(global::logic.List<global::model.Player> players){
			unchecked{
				#line 243 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::model.Player player = this._model.GetPlayerByRole(players, global::model.RoleType.Defender, this._main.GameId);
				#line 250 "src/gameLogic/durak/SetupActionsHelper.hx"
				int i = 0;
				#line 250 "src/gameLogic/durak/SetupActionsHelper.hx"
				// At most players.Count - 1 steps are taken, so the walk never returns to the
				// defender. With 4 players and no player qualifying, the third player after the
				// defender is returned anyway; with 1 player the defender itself is returned.
				int length = ( players.Count - 1 );
				#line 250 "src/gameLogic/durak/SetupActionsHelper.hx"
				while (( i < length )) {
					#line 250 "src/gameLogic/durak/SetupActionsHelper.hx"
					i += 1;
					#line 251 "src/gameLogic/durak/SetupActionsHelper.hx"
					player = this._main.GetNextPlayer(player, players);
					#line 252 "src/gameLogic/durak/SetupActionsHelper.hx"
					// A player who ended in this same round is still accepted, so a just-finished
					// player can be the neighbour.
					if (( ( player.IsEnded && player.IsEndedInCurrentRound ) || ( ! (player.IsEnded) ) )) {
						#line 253 "src/gameLogic/durak/SetupActionsHelper.hx"
						break;
					}
					
				}
				
				#line 256 "src/gameLogic/durak/SetupActionsHelper.hx"
				return player;
			}
			
		}
		
		
		#line default
		/// <summary>
		/// Writes a field chosen by hash. Only _main and _model are handled here, and each uses the
		/// same hash as in __hx_getField; other hashes go to the base class.
		/// </summary>
		public override object __hx_setField(string field, int hash, object value, bool handleProperties) {
			unchecked {
				switch (hash) {
					case 2070369304:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						this._main = ((global::gameLogic.durak.DurakFacade) (value) );
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return value;
					}
					
					
					case 138373866:
					{
						#line 9 "src/gameLogic/durak/SetupActionsHelper.hx"
						this._model = ((global::model.Model) (value) );
						#line 9 "src/gameLogic/durak/SetupActionsHelper.hx"
						return value;
					}
					
					
					default:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return base.__hx_setField(field, hash, value, handleProperties);
					}
					
				}
				
			}
			#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		/// <summary>
		/// Returns a field, or wraps a method in a Closure bound to this instance, chosen by hash.
		/// The method hashes match the cases in __hx_invokeField.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			unchecked {
				switch (hash) {
					case 138373866:
					{
						#line 9 "src/gameLogic/durak/SetupActionsHelper.hx"
						return this._model;
					}
					
					
					case 591022371:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return new global::haxe.lang.Closure(this, "SetupAvailableActionsForPlayerAsync", 591022371);
					}
					
					
					case 2070369304:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return this._main;
					}
					
					
					case 217373643:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return new global::haxe.lang.Closure(this, "SetupAvailableActionsAsync", 217373643);
					}
					
					
					case 163134892:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return new global::haxe.lang.Closure(this, "GetDefendersNeighbor", 163134892);
					}
					
					
					default:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
					}
					
				}
				
			}
			#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		/// <summary>
		/// Invokes a method by hash, casting the dynargs entries to the parameter types in
		/// positional order.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs) {
			unchecked {
				switch (hash) {
					case 217373643:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return this.SetupAvailableActionsAsync();
					}
					
					
					case 591022371:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return this.SetupAvailableActionsForPlayerAsync(((global::model.Player) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ), ((global::model.Zone) (dynargs[2]) ));
					}
					
					
					case 163134892:
					{
						#line 243 "src/gameLogic/durak/SetupActionsHelper.hx"
						return this.GetDefendersNeighbor(((global::logic.List<global::model.Player>) (dynargs[0]) ));
					}
					
					
					default:
					{
						#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
						return base.__hx_invokeField(field, hash, dynargs);
					}
					
				}
				
			}
			#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		/// <summary>
		/// Adds both field names before the base class appends its own.
		/// </summary>
		public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
			unchecked {
				#line 9 "src/gameLogic/durak/SetupActionsHelper.hx"
				baseArr.push("_model");
				#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
				baseArr.push("_main");
				#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
				base.__hx_getFields(baseArr);
			}
			#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 8 "src/gameLogic/durak/SetupActionsHelper.hx"
		/// <summary>
		/// Facade this helper reports to. While it is null SetupAvailableActionsAsync does nothing,
		/// and it is set to null after each completed run.
		/// </summary>
		public   global::gameLogic.durak.DurakFacade _main;
		
		#line 9 "src/gameLogic/durak/SetupActionsHelper.hx"
		/// <summary>
		/// Model used for player, zone, state and message calls; this class never clears it.
		/// </summary>
		public   global::model.Model _model;
		
		#line default
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Last link of the setup chain. It resolves the run-wide deferred once the model has settled
	/// ActionsSetupCompletedAsync, which releases the final reset step.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsAsync_58__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsAsync_58__Fun(global::logic.Deferred<bool> deferred) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred.resolve(true);
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Runs once every per-player setup promise has settled. Their results are ignored, and the
	/// model is told setup is complete before deferred can resolve.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsAsync_56__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsAsync_56__Fun(global::logic.Deferred<bool> deferred, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				// The per-player results are cast and never inspected.
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis._model.ActionsSetupCompletedAsync().then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsAsync_58__Fun(this.deferred));
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Receives the "Table" zone, logs its contents and starts setup for every player against that
	/// zone.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsAsync_41__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsAsync_41__Fun(global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.players = players;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::model.Zone a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				#line 24 "src/gameLogic/durak/SetupActionsHelper.hx"
				// b gathers each element of every table subzone, one per line, only for the log
				// line below; an empty table logs an empty list.
				string b = global::System.String.Empty;
				#line 26 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.ListIterator<global::model.Zone> c = a.Subzones.iterator();
				#line 26 "src/gameLogic/durak/SetupActionsHelper.hx"
				while (c.hasNext()) {
					#line 26 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::model.Zone d = c.next();
					#line 27 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::logic.ListIterator<global::model.Element> e = d.Elements.iterator();
					#line 27 "src/gameLogic/durak/SetupActionsHelper.hx"
					while (e.hasNext()) {
						#line 28 "src/gameLogic/durak/SetupActionsHelper.hx"
						b = ( b + ( e.next().ToString() + "\n" ) );
					}
					
				}
				
				#line 31 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.Logger.WriteLine(( "SetupAvailableActionsAsync: ZoneTableElements: " + ((string) (b) ) ));
				#line 41 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.List<global::logic.Promise<bool>> f = new global::logic.List<global::logic.Promise<bool>>();
				#line 42 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.ListIterator<global::model.Player> g = this.players.iterator();
				#line 42 "src/gameLogic/durak/SetupActionsHelper.hx"
				while (g.hasNext()) {
					#line 43 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::model.Player h = g.next();
					#line 44 "src/gameLogic/durak/SetupActionsHelper.hx"
					// Every per-player setup starts before any is awaited, and each gets the full
					// player list so GetDefendersNeighbor can search it.
					f.Add(this._gthis.SetupAvailableActionsForPlayerAsync(h, this.players, a));
				}
				
				#line 46 "src/gameLogic/durak/SetupActionsHelper.hx"
				// Promise.all waits for all per-player promises before the model is notified.
				global::logic.Promise<object>.all<bool>(f).then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsAsync_56__Fun(this.deferred, this._gthis));
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 22 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Receives the loaded players and fetches the zone named "Table" for the current game,
	/// carrying the players forward.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsAsync_37__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsAsync_37__Fun(global::logic.Deferred<bool> deferred, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::logic.List<global::model.Player> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::logic.List<global::model.Player>) (((object) (__fn_float1))) )) : (((global::logic.List<global::model.Player>) (__fn_dyn1) )) ) );
				#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis._model.GetZoneByNameAsync("Table", this._gthis._main.GameId).then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsAsync_41__Fun(a, this.deferred, this._gthis));
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 23 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Continuation on the caller's promise. It clears _main.IsDifferentCardAppeared, drops _main
	/// and passes the boolean result through unchanged.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsAsync_66__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsAsync_66__Fun(global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 62 "src/gameLogic/durak/SetupActionsHelper.hx"
				// The flag must be cleared before the next line, because after it the facade is no
				// longer reachable from here.
				this._gthis._main.IsDifferentCardAppeared = false;
				#line 63 "src/gameLogic/durak/SetupActionsHelper.hx"
				// From here on, SetupAvailableActionsAsync on this instance returns null until
				// _main is assigned again.
				this._gthis._main = null;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return a;
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Resolves a per-player deferred with true once the step it follows settles, whatever that
	/// step produced.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_106__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsForPlayerAsync_106__Fun(global::logic.Deferred<bool> deferred) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred.resolve(true);
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Check used while building a player's actions. When its input is true, it adds a MoveCard
	/// action that takes playerElement1 from the player's zone to the table, unless such an action
	/// already exists.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_165__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsForPlayerAsync_165__Fun(global::model.Zone tableZone, global::model.Zone playerZone, global::model.Element playerElement1, global::model.Player player, global::logic.List<global::model.ActionDescription> actions, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.tableZone = tableZone;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.playerZone = playerZone;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.playerElement1 = playerElement1;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.player = player;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.actions = actions;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 94 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 95 "src/gameLogic/durak/SetupActionsHelper.hx"
				if (a) {
					#line 96 "src/gameLogic/durak/SetupActionsHelper.hx"
					bool b = true;
					#line 98 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::logic.ListIterator<global::model.ActionDescription> c = this.actions.iterator();
					#line 98 "src/gameLogic/durak/SetupActionsHelper.hx"
					while (c.hasNext()) {
						#line 98 "src/gameLogic/durak/SetupActionsHelper.hx"
						global::model.ActionDescription d = c.next();
						#line 99 "src/gameLogic/durak/SetupActionsHelper.hx"
						// Duplicates are found by comparing the element with Equals and the target
						// by zone name. If an earlier pass already added this card to the table, b
						// becomes false and nothing is added.
						if (( d.ElementToMove.Equals(this.playerElement1) && string.Equals(d.ZoneTo, this.tableZone.Name) )) {
							#line 100 "src/gameLogic/durak/SetupActionsHelper.hx"
							b = false;
							#line 101 "src/gameLogic/durak/SetupActionsHelper.hx"
							break;
						}
						
					}
					
					#line 105 "src/gameLogic/durak/SetupActionsHelper.hx"
					if (b) {
						#line 106 "src/gameLogic/durak/SetupActionsHelper.hx"
						// The action records the source and target zone names, the player's id and
						// _main.CurrentRound.
						global::model.ActionDescription e = global::model.ActionDescription.InstanceWithElement("MoveCard", this.playerElement1, this.playerZone.Name, this.tableZone.Name, this.player.Id, this._gthis._main.CurrentRound);
						#line 107 "src/gameLogic/durak/SetupActionsHelper.hx"
						this.actions.Add(e);
					}
					
				}
				
				#line 109 "src/gameLogic/durak/SetupActionsHelper.hx"
				// The input is returned unchanged, so a following step sees the same true or
				// false.
				return a;
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Zone tableZone;
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Zone playerZone;
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		/// <summary>
		/// The card from the player's hand that this check may offer for the table.
		/// </summary>
		public   global::model.Element playerElement1;
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Player player;
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.List<global::model.ActionDescription> actions;
		
		#line 97 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Sends the pass message that _main.GetPassMessageType picks for the table zone to the player,
	/// then yields true.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_216__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsForPlayerAsync_216__Fun(global::model.Zone tableZone, global::model.Player player, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.tableZone = tableZone;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.player = player;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 214 "src/gameLogic/durak/SetupActionsHelper.hx"
				// SendMessageAsync's promise is not chained, so the true below does not wait for
				// the message.
				this._gthis._model.SendMessageAsync(this._gthis._main.GetPassMessageType(this.tableZone), this.player, this._gthis._main.CurrentRound);
				#line 215 "src/gameLogic/durak/SetupActionsHelper.hx"
				return true;
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 214 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Zone tableZone;
		
		#line 214 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Player player;
		
		#line 214 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Resolves the per-player deferred once CompleteActionsSetupForPlayerAsync settles.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_231__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsForPlayerAsync_231__Fun(global::logic.Deferred<bool> deferred) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred.resolve(true);
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
	}
}


#line default
#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Final per-player step. After the card checks settle, it adds at most one of Pass or TakeAll
	/// and submits the action list to the facade.
	/// </summary>
	public class SetupActionsHelper_SetupAvailableActionsForPlayerAsync_224__Fun : global::haxe.lang.Function{
		public    SetupActionsHelper_SetupAvailableActionsForPlayerAsync_224__Fun(global::model.Player player, bool isPlayerDefends, bool isPlayerAttacks, bool isDefenderNeedToBeatCard, global::logic.Deferred<bool> deferred, bool canPass, global::logic.List<global::model.ActionDescription> actions, global::gameLogic.durak.SetupActionsHelper _gthis) : base(1, 0){
			unchecked{
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.player = player;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.isPlayerDefends = isPlayerDefends;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.isPlayerAttacks = isPlayerAttacks;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.isDefenderNeedToBeatCard = isDefenderNeedToBeatCard;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.deferred = deferred;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.canPass = canPass;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this.actions = actions;
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 218 "src/gameLogic/durak/SetupActionsHelper.hx"
				// Pass is offered to an attacking player who has not already passed, when canPass
				// holds. Because of else-if, TakeAll is considered only when the Pass test fails;
				// it needs a defending player not already in TakeAll state who still has a card to
				// beat.
				if (( this.isPlayerAttacks && ! (string.Equals(this.player.State, global::model.StateType.Pass)) && this.canPass )) {
					#line 219 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::model.ActionDescription b = global::model.ActionDescription.InstanceWithoutElement("Pass", this.player.Id, this._gthis._main.CurrentRound);
					#line 220 "src/gameLogic/durak/SetupActionsHelper.hx"
					this.actions.Add(b);
				}
				else if (( this.isPlayerDefends && ! (string.Equals(this.player.State, global::model.StateType.TakeAll)) && this.isDefenderNeedToBeatCard )) {
					#line 222 "src/gameLogic/durak/SetupActionsHelper.hx"
					global::model.ActionDescription c = global::model.ActionDescription.InstanceWithoutElement("TakeAll", this.player.Id, this._gthis._main.CurrentRound);
					#line 223 "src/gameLogic/durak/SetupActionsHelper.hx"
					this.actions.Add(c);
				}
				
				#line 225 "src/gameLogic/durak/SetupActionsHelper.hx"
				// deferred resolves only after the facade settles
				// CompleteActionsSetupForPlayerAsync for this list.
				this._gthis._main.CompleteActionsSetupForPlayerAsync(this.player, this.actions).then<object>(new global::gameLogic.durak.SetupActionsHelper_SetupAvailableActionsForPlayerAsync_231__Fun(this.deferred));
				#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
				return default(object);
			}
			#line 419 "src/gameLogic/durak/SetupActionsHelper.hx"
		}
		
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::model.Player player;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   bool isPlayerDefends;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   bool isPlayerAttacks;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   bool isDefenderNeedToBeatCard;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		/// <summary>
		/// canPass and the three role and state flags are computed before this step and only read
		/// here.
		/// </summary>
		public   bool canPass;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		/// <summary>
		/// The action list built by the earlier checks; this step may append one more entry before
		/// submitting it.
		/// </summary>
		public   global::logic.List<global::model.ActionDescription> actions;
		
		#line 217 "src/gameLogic/durak/SetupActionsHelper.hx"
		public   global::gameLogic.durak.SetupActionsHelper _gthis;
		
	}
}


#line default
