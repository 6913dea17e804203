/*
 * Continuation steps for EndRoundHelper's end-of-round work. Each class is a one-argument
 * haxe.lang.Function: its public fields carry the values it needs, and its __hx_invoke1_o runs
 * when the promise it was given to then settles. The table chain clears the table zone's subzones
 * and then adds a subzone back. The hand-filling chain checks the trump zone, loads the deck and
 * orders players: attacker first, ThrowUp and Pending players next, defender last.
 * MoveCardsToPlayerHand then tops up each hand to PlayerCardsCount from the deck, with the trump
 * card last, or marks empty-handed players Ended once the trump zone is empty.
 * PlayerTimeLeftBehaviour only holds two string values.
 */
using System;
using haxe.lang;
using Array = System.Array;
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// First table step. It runs when the preceding work reports back, clears the table zone's
	/// subzones and passes every captured value on, so the table is emptied before a new subzone is
	/// added.
	/// </summary>
	public class EndRoundHelper_SetupTableForNewRound_136__Fun : global::haxe.lang.Function{
		/// <summary>
		/// base(1, 0) declares a function of one argument. The constructor only stores the values
		/// that this and later steps read.
		/// </summary>
		public    EndRoundHelper_SetupTableForNewRound_136__Fun(global::model.Zone tableZone, global::logic.List<global::model.Player> players, bool isDefenderTakesAll, global::logic.Deferred<bool> deferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.tableZone = tableZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.players = players;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.isDefenderTakesAll = isDefenderTakesAll;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The single argument arrives boxed in __fn_dyn1, or as the numeric __fn_float1
				// when __fn_dyn1 holds Runtime.undefined; both paths convert it to bool. Only the
				// fact that the previous step finished matters; the value is never read.
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// ClearZoneSubzones is scoped by _main.GameId. The next step is attached with
				// then, so AddSubzoneToTableAsync cannot start before the clear settles.
				this._gthis._model.ClearZoneSubzones(this.tableZone, this._gthis._main.GameId).then<object>(new global::gameLogic.durak.EndRoundHelper_SetupTableForNewRound_138__Fun(this.tableZone, this.players, this.isDefenderTakesAll, this.deferred, this._gthis));
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// Nothing meaningful is returned; completion is reported only when a later step
				// resolves deferred.
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// The table zone whose subzones are cleared and then rebuilt.
		/// </summary>
		public   global::model.Zone tableZone;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// Not read by this step; carried unchanged to the steps after the table work.
		/// </summary>
		public   bool isDefenderTakesAll;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// The caller's Deferred; this step only forwards it and never resolves it.
		/// </summary>
		public   global::logic.Deferred<bool> deferred;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// The EndRoundHelper whose _model and _main this step calls into.
		/// </summary>
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Second table step. After the clear it asks _main to add a subzone to the same table zone,
	/// then forwards players, isDefenderTakesAll and deferred; tableZone is dropped because the
	/// next step does not take it.
	/// </summary>
	public class EndRoundHelper_SetupTableForNewRound_138__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_SetupTableForNewRound_138__Fun(global::model.Zone tableZone, global::logic.List<global::model.Player> players, bool isDefenderTakesAll, global::logic.Deferred<bool> deferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.tableZone = tableZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.players = players;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.isDefenderTakesAll = isDefenderTakesAll;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
				// The clear's result is converted to bool and otherwise ignored.
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
				// AddSubzoneToTableAsync goes through the facade rather than the model, and its
				// completion drives the next step.
				this._gthis._main.AddSubzoneToTableAsync(this.tableZone).then<object>(new global::gameLogic.durak.EndRoundHelper_SetupTableForNewRound_140__Fun(this.players, this.isDefenderTakesAll, this.deferred, this._gthis));
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// Needed here only as the target of AddSubzoneToTableAsync.
		/// </summary>
		public   global::model.Zone tableZone;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   bool isDefenderTakesAll;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Finishes role rotation. It fires when the combined promise of the role updates settles and
	/// resolves deferred with true.
	/// </summary>
	public class EndRoundHelper_RotatePlayersRolesAsync_246__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_RotatePlayersRolesAsync_246__Fun(global::logic.Deferred<bool> deferred) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The combined results arrive as a haxe.root.Array of bool. They are cast but
				// never inspected, so a false from one update does not change the outcome.
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The constant true is what the caller receives along this path.
				this.deferred.resolve(true);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Same pattern as the role-rotation finish: it waits for the combined state resets and then
	/// resolves deferred with true.
	/// </summary>
	public class EndRoundHelper_ResetPlayersStateAsync_271__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_ResetPlayersStateAsync_271__Fun(global::logic.Deferred<bool> deferred) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The per-player results are cast and ignored, as in the role-rotation finish.
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred.resolve(true);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Runs once the "Deck" zone is loaded. It fixes the order in which hands are topped up and
	/// starts the per-player move loop at index zero.
	/// </summary>
	public class EndRoundHelper_FillPlayersHandsAsync_291__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_FillPlayersHandsAsync_291__Fun(global::model.Zone trumpZone, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.trumpZone = trumpZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.players = players;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 418 "src/gameLogic/durak/EndRoundHelper.hx"
				// The argument is the zone fetched by the name "Deck"; it becomes the deck
				// argument below, while trumpZone is the zone the previous step checked.
				global::model.Zone a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				#line 419 "src/gameLogic/durak/EndRoundHelper.hx"
				// The attacker is looked up first so that it draws before anyone else.
				global::model.Player b = this._gthis._model.GetPlayerByRole(this.players, global::model.RoleType.Attacker, this._gthis._main.GameId);
				#line 421 "src/gameLogic/durak/EndRoundHelper.hx"
				// c is the draw order. For players [P1 Attacker, P2 ThrowUp, P3 Defender, P4
				// Pending] it becomes [P1, P2, P4, P3].
				global::logic.List<global::model.Player> c = new global::logic.List<global::model.Player>();
				#line 422 "src/gameLogic/durak/EndRoundHelper.hx"
				c.Add(b);
				#line 423 "src/gameLogic/durak/EndRoundHelper.hx"
				global::logic.ListIterator<global::model.Player> d = this.players.iterator();
				#line 423 "src/gameLogic/durak/EndRoundHelper.hx"
				while (d.hasNext()) {
					#line 424 "src/gameLogic/durak/EndRoundHelper.hx"
					global::model.Player e = d.next();
					#line 425 "src/gameLogic/durak/EndRoundHelper.hx"
					// Membership is by role list. Players with ThrowUp or Pending are taken in
					// their order within players; all others are left out of the middle section.
					if (( e.Roles.Contains(global::model.RoleType.ThrowUp) || e.Roles.Contains(global::model.RoleType.Pending) )) {
						#line 426 "src/gameLogic/durak/EndRoundHelper.hx"
						c.Add(e);
					}
					
				}
				
				#line 430 "src/gameLogic/durak/EndRoundHelper.hx"
				// The defender is appended after the loop, so it always draws last.
				c.Add(this._gthis._model.GetPlayerByRole(this.players, global::model.RoleType.Defender, this._gthis._main.GameId));
				#line 432 "src/gameLogic/durak/EndRoundHelper.hx"
				// The loop starts at index 0 over the ordered list, and deferred is handed to
				// MoveCardsToPlayerHand. This step does not resolve it.
				this._gthis.MoveCardsToPlayerHand(this.deferred, c, 0, a, this.trumpZone);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 418 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// The zone checked for emptiness before the deck lookup; MoveCardsToPlayerHand draws its
		/// last card from it.
		/// </summary>
		public   global::model.Zone trumpZone;
		
		#line 418 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 418 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 418 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Entry check for hand filling. It receives the trump zone, stops early when that zone is
	/// empty, and otherwise loads the deck zone.
	/// </summary>
	public class EndRoundHelper_FillPlayersHandsAsync_283__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_FillPlayersHandsAsync_283__Fun(global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.players = players;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				global::model.Zone a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
				// With no element in that zone, no player draws and none is marked Ended here;
				// deferred resolves true at once.
				if (( a.Elements.Count == 0 )) {
					#line 417 "src/gameLogic/durak/EndRoundHelper.hx"
					this.deferred.resolve(true);
					#line 417 "src/gameLogic/durak/EndRoundHelper.hx"
					return default(object);
				}
				
				#line 420 "src/gameLogic/durak/EndRoundHelper.hx"
				// The deck is found by the fixed name "Deck" within the current game, and a is
				// captured as trumpZone for the next step.
				this._gthis._model.GetZoneByNameAsync("Deck", this._gthis._main.GameId).then<object>(new global::gameLogic.durak.EndRoundHelper_FillPlayersHandsAsync_291__Fun(a, this.players, this.deferred, this._gthis));
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 416 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Last step after the trump card has been moved into a hand. It resolves cardMovedDeferred so
	/// that player's draw counts as finished.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_356__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_356__Fun(global::logic.Deferred<bool> cardMovedDeferred) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The move's result is converted and ignored.
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred.resolve(true);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// A per-player Deferred, distinct from the round-wide deferred; it completes one player's
		/// draw.
		/// </summary>
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Runs after the deck was too small for a player's shortfall and every remaining deck card has
	/// been moved. It then moves the trump zone's element at index 0 into the same hand.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_354__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_354__Fun(global::model.Zone trumpZone, global::model.Zone playerZone, global::logic.Deferred<bool> cardMovedDeferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.trumpZone = trumpZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.playerZone = playerZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The results of the deck moves are cast and ignored.
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// Same move call as for deck cards, from trumpZone to playerZone at index 0.
				// Example: a player short 3 with 1 card left in the deck gets that card and then
				// the trump card, which is 2 cards, one fewer than needed.
				this._gthis._model.MoveElementByIndexAsync(this.trumpZone, this.playerZone, "up", 0, "Game", this._gthis._main.GameId).then<object>(new global::gameLogic.durak.EndRoundHelper_MoveCardsToPlayerHand_356__Fun(this.cardMovedDeferred));
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Zone trumpZone;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// The player's hand zone as received by the earlier step; it is not fetched again.
		/// </summary>
		public   global::model.Zone playerZone;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Finish for the case where the deck covered the whole shortfall. It resolves
	/// cardMovedDeferred after all those moves settle.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_369__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_369__Fun(global::logic.Deferred<bool> cardMovedDeferred) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// The combined move results are cast and ignored.
				global::haxe.root.Array<bool> a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) (__fn_float1))) ))) )) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) )) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred.resolve(true);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Finish for a player set to Ended. It resolves cardMovedDeferred after SetPlayerStateAsync
	/// settles.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_381__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_381__Fun(global::logic.Deferred<bool> cardMovedDeferred) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred.resolve(true);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Handles a player who is short of cards after the trump zone is empty. A freshly loaded hand
	/// with no elements means the player gets StateType.Ended; a hand with cards just completes.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_377__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_377__Fun(global::model.Player player, global::logic.Deferred<bool> cardMovedDeferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.player = player;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// This hand zone was fetched through _main.GetZoneAsync using the player's "Hand"
				// zone id.
				global::model.Zone a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				#line 441 "src/gameLogic/durak/EndRoundHelper.hx"
				if (( a.Elements.Count == 0 )) {
					#line 442 "src/gameLogic/durak/EndRoundHelper.hx"
					// The third argument is a null Null<bool>, so that option is left unset.
					// cardMovedDeferred waits for the state change.
					this._gthis._main.SetPlayerStateAsync(this.player, global::model.StateType.Ended, default(global::haxe.lang.Null<bool>)).then<object>(new global::gameLogic.durak.EndRoundHelper_MoveCardsToPlayerHand_381__Fun(this.cardMovedDeferred));
				}
				else {
					#line 444 "src/gameLogic/durak/EndRoundHelper.hx"
					// The player still has cards, so the state is not changed and the draw is
					// reported done.
					this.cardMovedDeferred.resolve(true);
				}
				
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 441 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Player player;
		
		#line 441 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
		#line 441 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Core of one player's draw. Given the hand zone, it computes the missing card count and draws
	/// from the deck, using the trump card as the last card when the deck runs short.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_339__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_339__Fun(global::model.Zone trumpZone, global::model.Player player, global::model.Zone deckZone, global::logic.Deferred<bool> cardMovedDeferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.trumpZone = trumpZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.player = player;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deckZone = deckZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.cardMovedDeferred = cardMovedDeferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				global::model.Zone a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
				global::model.Zone b = a;
				#line 428 "src/gameLogic/durak/EndRoundHelper.hx"
				// c is the shortfall against _main.PlayerCardsCount. With 6 required and 4 in
				// hand, c = 2; with 7 in hand, c = -1, so nothing is drawn.
				int c = ( this._gthis._main.PlayerCardsCount - b.Elements.Count );
				#line 429 "src/gameLogic/durak/EndRoundHelper.hx"
				if (( c > 0 )) {
					#line 431 "src/gameLogic/durak/EndRoundHelper.hx"
					// Cards are drawn only while the trump zone holds an element. When it is empty
					// the deck is not read at all, and only the Ended check on the hand runs.
					if (( this.trumpZone.Elements.Count > 0 )) {
						#line 433 "src/gameLogic/durak/EndRoundHelper.hx"
						// The deck cannot cover c, so every deck card is taken and then the trump
						// card. Example: c = 3 with 1 deck card gives one deck move, then the
						// trump move.
						if (( this.deckZone.Elements.Count < c )) {
							#line 434 "src/gameLogic/durak/EndRoundHelper.hx"
							global::logic.List<global::logic.Promise<bool>> d = new global::logic.List<global::logic.Promise<bool>>();
							#line 436 "src/gameLogic/durak/EndRoundHelper.hx"
							int e = 0;
							#line 436 "src/gameLogic/durak/EndRoundHelper.hx"
							// f is read before any move is issued, so the number of moves equals
							// the deck size at this moment.
							int f = this.deckZone.Elements.Count;
							#line 436 "src/gameLogic/durak/EndRoundHelper.hx"
							while (( e < f )) {
								#line 436 "src/gameLogic/durak/EndRoundHelper.hx"
								e += 1;
								#line 437 "src/gameLogic/durak/EndRoundHelper.hx"
								// Each move takes index 0 of the deck. All requests are issued
								// before any is awaited, and Promise.all collects them.
								d.Add(this._gthis._model.MoveElementByIndexAsync(this.deckZone, b, "up", 0, "Game", this._gthis._main.GameId));
							}
							
							#line 440 "src/gameLogic/durak/EndRoundHelper.hx"
							// The trump move is chained after all deck moves, so the trump card
							// reaches the hand after the deck cards.
							global::logic.Promise<object>.all<bool>(d).then<object>(new global::gameLogic.durak.EndRoundHelper_MoveCardsToPlayerHand_354__Fun(this.trumpZone, b, this.cardMovedDeferred, this._gthis));
						}
						else {
							#line 448 "src/gameLogic/durak/EndRoundHelper.hx"
							global::logic.List<global::logic.Promise<bool>> l = new global::logic.List<global::logic.Promise<bool>>();
							#line 450 "src/gameLogic/durak/EndRoundHelper.hx"
							int m = 0;
							#line 450 "src/gameLogic/durak/EndRoundHelper.hx"
							// The deck covers the shortfall, so exactly c moves are made from
							// index 0 and the following step only resolves cardMovedDeferred.
							while (( m < c )) {
								#line 450 "src/gameLogic/durak/EndRoundHelper.hx"
								m += 1;
								#line 451 "src/gameLogic/durak/EndRoundHelper.hx"
								l.Add(this._gthis._model.MoveElementByIndexAsync(this.deckZone, b, "up", 0, "Game", this._gthis._main.GameId));
							}
							
							#line 454 "src/gameLogic/durak/EndRoundHelper.hx"
							global::logic.Promise<object>.all<bool>(l).then<object>(new global::gameLogic.durak.EndRoundHelper_MoveCardsToPlayerHand_369__Fun(this.cardMovedDeferred));
						}
						
					}
					else {
						#line 458 "src/gameLogic/durak/EndRoundHelper.hx"
						// The trump zone is empty, so the hand is fetched through _main by the
						// player's "Hand" zone id for the Ended check.
						this._gthis._main.GetZoneAsync(((string) (this.player.Zones.Get("Hand")) )).then<object>(new global::gameLogic.durak.EndRoundHelper_MoveCardsToPlayerHand_377__Fun(this.player, this.cardMovedDeferred, this._gthis));
					}
					
				}
				else {
					#line 475 "src/gameLogic/durak/EndRoundHelper.hx"
					// The hand is already at or above PlayerCardsCount, so nothing is drawn and
					// the draw completes.
					this.cardMovedDeferred.resolve(true);
				}
				
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Zone trumpZone;
		
		#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Player player;
		
		#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Zone deckZone;
		
		#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> cardMovedDeferred;
		
		#line 427 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Advances the move loop. After one player's draw finishes, it bumps the shared index and
	/// calls MoveCardsToPlayerHand with the same players, deck, trump zone and round-wide deferred.
	/// </summary>
	public class EndRoundHelper_MoveCardsToPlayerHand_399__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_MoveCardsToPlayerHand_399__Fun(global::model.Zone trumpZone, global::logic.List<global::model.Player> players, int[] playerIndex1, global::logic.Deferred<bool> deferred, global::model.Zone deckZone, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.trumpZone = trumpZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.players = players;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.playerIndex1 = playerIndex1;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deferred = deferred;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this.deckZone = deckZone;
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				bool a = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1)))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) ) );
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				// playerIndex1 is a one-element array, so the increment lands where every holder
				// of the array sees it. The pre-increment passes the new value: with
				// playerIndex1[0] = 0, the call receives 1 and the array now holds 1.
				this._gthis.MoveCardsToPlayerHand(this.deferred, this.players, ( this.playerIndex1[0] += 1 ), this.deckZone, this.trumpZone);
				#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
				return default(object);
			}
			#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		}
		
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Zone trumpZone;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.List<global::model.Player> players;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		/// <summary>
		/// Shared index into players; it is changed in place and never replaced.
		/// </summary>
		public   int[] playerIndex1;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::logic.Deferred<bool> deferred;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::model.Zone deckZone;
		
		#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}


#line default
#line 415 "src/gameLogic/durak/EndRoundHelper.hx"
namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Holds the two string values Simple and Extended as static readonly fields; instances carry
	/// no state.
	/// </summary>
	public class PlayerTimeLeftBehaviour : global::haxe.lang.HxObject{
		/// <summary>
		/// The EmptyObject overload skips the initializer entirely.
		/// </summary>
		public    PlayerTimeLeftBehaviour(global::haxe.lang.EmptyObject empty){
		}
		
		
		public    PlayerTimeLeftBehaviour(){
			#line 4 "src/gameLogic/durak/StateRules.hx"
			unchecked {
				#line 4 "src/gameLogic/durak/StateRules.hx"
				gameLogic.durak.PlayerTimeLeftBehaviour.__hx_ctor_gameLogic_durak_PlayerTimeLeftBehaviour(this);
			}
			
		}
		
		
		/// <summary>
		/// The initializer has an empty body, so both constructors produce the same stateless
		/// object.
		/// </summary>
		public static    void __hx_ctor_gameLogic_durak_PlayerTimeLeftBehaviour(global::gameLogic.durak.PlayerTimeLeftBehaviour __hx_this){
		}
		
		
		public static readonly string Simple = "simple";
		
		public static readonly string Extended = "extended";
		
		#line default
	}
}


#line default
