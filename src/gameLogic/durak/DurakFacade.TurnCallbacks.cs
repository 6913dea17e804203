/*
 * Holds the continuation callbacks behind DurakFacade's asynchronous turn, leave, table-limit,
 * player-state and action steps. Each class extends haxe.lang.Function and captures the facade
 * (_gthis), deferreds and other values through its constructor. Its __hx_invoke1_o receives the
 * value a promise resolved with, read from the dynamic slot or from the double slot when the
 * dynamic one is undefined. The turn-timeout path runs 630 (player list), then 645 (table zone),
 * then a Simple or Extended handler, then 680 and 682 (fresh player list), then 693, which
 * resolves the outer deferred. Several classes share one-element arrays so that a value written by
 * one callback is seen by the others. They also share the facade's _model, _gameId, _currentRound
 * and _finishedPlayers.
 */
using System;
using haxe.lang;

namespace gameLogic.durak
{
	/// <summary>
	/// Decides whether a player's turn timer should start, once the game's player list has loaded.
	/// If the player is found and eligible, the role flags are passed on and the Table zone is
	/// fetched; the final answer comes from the _571 callback.
	/// </summary>
	public class DurakFacade_NeedToStartPlayerTimeoutAsync_542__Fun : haxe.lang.Function
	{
		public DurakFacade_NeedToStartPlayerTimeoutAsync_542__Fun(string playerId, global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.playerId = playerId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			// Every callback here unwraps its argument the same way: an undefined dynamic slot
			// means the value arrived as a number in the double slot. Here the value is the player
			// list.
			global::logic.List<global::model.Player> @this = ((global::logic.List<global::model.Player>) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			global::model.Player p1 = default(global::model.Player);
			// Linear search by Id where the first match wins; p1 stays null when no player has
			// this id.
			global::logic.ListIterator<global::model.Player> iterator = @this.iterator();
			while (iterator.hasNext())
			{
				global::model.Player p = iterator.next();
				if (string.Equals(p.Id, this.playerId))
				{
					p1 = p;
					break;
				}
			}
			
			// Rejects a missing player, one whose State is not InGame, or one holding the Pending
			// role. The outer deferred gets false, while the callback itself still returns true.
			if (p1 == default(global::model.Player) || ! string.Equals(p1.State, global::model.StateType.InGame) || p1.Roles.Contains(global::model.RoleType.Pending))
			{
				this.deferred.resolve(false);
				return true;
			}
			// A ThrowUp player counts as an attacker only after the facade's IsAttackerPassed is
			// set. For example, roles {ThrowUp} with IsAttackerPassed false give isAttacker false,
			// and with it true give isAttacker true.
			bool isAttacker = ( p1.Roles.Contains(global::model.RoleType.Attacker) || ( p1.Roles.Contains(global::model.RoleType.ThrowUp) && this._gthis.IsAttackerPassed ) );
			bool isDefender = p1.Roles.Contains(global::model.RoleType.Defender);
			
			global::model.Player defender = default(global::model.Player);
			if (isAttacker)
			{
				// The defender is looked up only for attackers; for anyone else a null defender is
				// passed to the next step.
				defender = ((global::model.Player) (this._gthis._model.GetPlayerByRole(((global::logic.List<global::model.Player>) (@this) ), global::model.RoleType.Defender, this._gthis._gameId)) );
			}
			
			if (p1 != default(global::model.Player))
			{
				// This callback returns before the table zone arrives, so the outer deferred is
				// resolved later inside _571.
				this._gthis.GetZoneAsync("Table").then<bool>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_NeedToStartPlayerTimeoutAsync_571__Fun(isDefender, isAttacker, this.deferred, defender, p1)) ));
			}
			else
			{
				this.deferred.resolve(false);
			}
			
			return true;
		}
		
		
		public string playerId;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
	
	
}

namespace gameLogic.durak
{
	/// <summary>
	/// Runs after PlayerLeaveTheGame finishes on the max-missed-turns path. It ignores the boolean
	/// it receives and resolves the outer timeout deferred with true.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_653__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_653__Fun(global::logic.Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.deferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> deferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Last step of the missed-turn path: once the new missed-turn count is stored, it resolves the
	/// outer deferred with true, whatever value it received.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_693__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_693__Fun(global::logic.Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.deferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> deferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Receives a freshly loaded player list, refreshes the shared player slot, then stores the
	/// missed-turn count computed earlier by _645.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_682__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_682__Fun(int turnsMissed, string playerId, global::logic.Deferred<bool> deferred, global::model.Player[] currentPlayer, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.turnsMissed = turnsMissed;
			this.playerId = playerId;
			this.deferred = deferred;
			this.currentPlayer = currentPlayer;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::logic.List<global::model.Player> @this = ((global::logic.List<global::model.Player>) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			global::logic.ListIterator<global::model.Player> iterator = @this.iterator();
			while (iterator.hasNext())
			{
				global::model.Player p = iterator.next();
				if (string.Equals(p.Id, this.playerId))
				{
					// currentPlayer is the one-element array created in _630 and shared by _645,
					// _680 and this callback, so the refreshed object replaces the old one for
					// every holder. If no id matches, the earlier object is kept and used for the
					// write.
					this.currentPlayer[0] = p;
					break;
				}
			}
			
			// turnsMissed is the incremented value computed in _645 before the handler ran, not a
			// value read from the fresh list.
			this._gthis._model.SetPlayerMissedTurnsAsync(((global::model.Player) (this.currentPlayer[0]) ), this.turnsMissed, this._gthis._gameId).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_693__Fun(this.deferred)) ));
			return default(object);
		}
		
		
		public int turnsMissed;
		
		public string playerId;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.Player[] currentPlayer;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Continues after the Simple or Extended handler resolves completedActionDeferred. It reloads
	/// all players for the facade's GameId so that the missed-turn write works on current data.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_680__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_680__Fun(int turnsMissed, string playerId, global::logic.Deferred<bool> deferred, global::model.Player[] currentPlayer, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.turnsMissed = turnsMissed;
			this.playerId = playerId;
			this.deferred = deferred;
			this.currentPlayer = currentPlayer;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this._gthis._model.GetAllPlayersAsync(this._gthis.GameId).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_682__Fun(this.turnsMissed, this.playerId, this.deferred, this.currentPlayer, this._gthis)) ));
			return default(object);
		}
		
		
		public int turnsMissed;
		
		public string playerId;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.Player[] currentPlayer;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Handles a player whose turn time ran out, once the table zone is loaded. Depending on the
	/// missed-turn count, it either removes the player or runs the configured turn-missed handler
	/// and then records the new count.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_645__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_645__Fun(global::logic.List<global::model.Player> players, string playerId, bool isSurrender, global::logic.Deferred<bool> deferred, global::model.Player[] currentPlayer, global::logic.Deferred<bool> completedActionDeferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.players = players;
			this.playerId = playerId;
			this.isSurrender = isSurrender;
			this.deferred = deferred;
			this.currentPlayer = currentPlayer;
			this.completedActionDeferred = completedActionDeferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			// The zone is passed through unchanged to whichever handler runs.
			global::model.Zone _ = ((global::model.Zone) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			// Example: TurnsMissed 2 and MaxPlayerTurnsMissed 3 give newTurnsMissed 3, which meets
			// the limit and takes the leave branch; TurnsMissed 1 gives 2 and goes on to the
			// handler.
			int newTurnsMissed = ( this.currentPlayer[0].TurnsMissed + 1 );
			if (newTurnsMissed >= this._gthis._model.MaxPlayerTurnsMissed)
			{
				// A player already in the Leave state is not sent through the leave process a
				// second time; the outer deferred is resolved at once.
				if (! string.Equals(this.currentPlayer[0].State, global::model.StateType.Leave))
				{
					this._gthis.PlayerLeaveTheGame(((global::logic.List<global::model.Player>) (this.players) ), ((global::model.Player) (this.currentPlayer[0]) ), new global::haxe.lang.Null<bool>(this.isSurrender, true)).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_653__Fun(this.deferred)) ));
				}
				else
				{
					this.deferred.resolve(true);
				}
				
				// On the leave branch, no handler runs, completedActionDeferred is never touched,
				// and the missed-turn count is not written.
				return default(object);
			}
			
			// A null or empty config value falls back to the Simple behaviour.
			string playerTimeLeftBehaviourType = global::gameLogic.durak.Configs.GetPlayerTimeLeftBehaviourType();
			if (string.Equals(playerTimeLeftBehaviourType, ((string) (default(string)) )) || string.Equals(playerTimeLeftBehaviourType, global::System.String.Empty))
			{
				playerTimeLeftBehaviourType = global::gameLogic.durak.PlayerTimeLeftBehaviour.Simple;
			}
			
			if (string.Equals(playerTimeLeftBehaviourType, global::gameLogic.durak.PlayerTimeLeftBehaviour.Simple))
			{
				// The Simple handler receives both deferreds: completedActionDeferred, which
				// triggers the count write below, and the outer deferred, which it may resolve
				// itself.
				this._gthis.SimplePlayerTurnMissedHandle(((global::model.Zone) (_) ), ((global::model.Player) (this.currentPlayer[0]) ), ((global::logic.List<global::model.Player>) (this.players) ), ((global::logic.Deferred<bool>) (this.completedActionDeferred) ), this.deferred, ((bool) (this.isSurrender) ));
			}
			else if (string.Equals(playerTimeLeftBehaviourType, global::gameLogic.durak.PlayerTimeLeftBehaviour.Extended))
			{
				// The Extended handler receives only completedActionDeferred; the outer deferred
				// is resolved later through _680, _682 and _693.
				this._gthis.ExtendedPlayerTurnMissedHandle(((global::model.Zone) (_) ), ((global::model.Player) (this.currentPlayer[0]) ), ((global::logic.List<global::model.Player>) (this.players) ), ((global::logic.Deferred<bool>) (this.completedActionDeferred) ));
			}
			
			// This continuation is registered after the handler call. When completedActionDeferred
			// resolves, _680 reloads the players and writes newTurnsMissed.
			this.completedActionDeferred.promise().then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_680__Fun(newTurnsMissed, this.playerId, this.deferred, this.currentPlayer, this._gthis)) ));
			return default(object);
		}
		
		
		public global::logic.List<global::model.Player> players;
		
		public string playerId;
		
		public bool isSurrender;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.Player[] currentPlayer;
		
		public global::logic.Deferred<bool> completedActionDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// First step of the turn-timeout path. It receives the player list, finds the player whose
	/// time ran out and sets up the one-slot holder that later steps share.
	/// </summary>
	public class DurakFacade_PlayerTurnTimeLeftAsync_630__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerTurnTimeLeftAsync_630__Fun(string playerId, bool isSurrender, global::logic.Deferred<bool> deferred, global::logic.Deferred<bool> completedActionDeferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.playerId = playerId;
			this.isSurrender = isSurrender;
			this.deferred = deferred;
			this.completedActionDeferred = completedActionDeferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::logic.List<global::model.Player> players = ((global::logic.List<global::model.Player>) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			// A one-element array, so that later callbacks can replace the player object and all
			// holders see the change.
			global::model.Player[] currentPlayer = new global::model.Player[]{default(global::model.Player)};
			
			global::logic.ListIterator<global::model.Player> iterator = players.iterator();
			while (iterator.hasNext())
			{
				global::model.Player p = iterator.next();
				if (string.Equals(p.Id, this.playerId))
				{
					currentPlayer[0] = p;
					break;
				}
			}
			
			// If the player is not in the list, no further step runs and the deferred is resolved
			// here.
			if (currentPlayer[0] != default(global::model.Player))
			{
				// The same list instance and holder array are passed on; _645 uses this list when
				// the player has to leave.
				this._gthis.GetZoneAsync("Table").then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_645__Fun(((global::logic.List<global::model.Player>) (players) ), this.playerId, this.isSurrender, this.deferred, currentPlayer, ((global::logic.Deferred<bool>) (this.completedActionDeferred) ), this._gthis)) ));
			}
			else
			{
				// A missing player resolves the outer deferred with true, not false.
				this.deferred.resolve(true);
			}
			
			return default(object);
		}
		
		
		public string playerId;
		
		public bool isSurrender;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::logic.Deferred<bool> completedActionDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Resolves the main deferred with true when the awaited step finishes, ignoring the boolean it
	/// receives.
	/// </summary>
	public class DurakFacade_SimplePlayerTurnMissedHandle_715__Fun : haxe.lang.Function
	{
		public DurakFacade_SimplePlayerTurnMissedHandle_715__Fun(global::logic.Deferred<bool> mainDeferred) : base(1, 0)
		{
			this.mainDeferred = mainDeferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.mainDeferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> mainDeferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Runs after an awaited step in the Simple handler. It sends the pass message that
	/// GetPassMessageType picks for the table zone in the facade's current round, then resolves
	/// completedActionDeferred.
	/// </summary>
	public class DurakFacade_SimplePlayerTurnMissedHandle_733__Fun : haxe.lang.Function
	{
		public DurakFacade_SimplePlayerTurnMissedHandle_733__Fun(global::model.Zone tableZone, global::model.Player currentPlayer, global::logic.Deferred<bool> completedActionDeferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.tableZone = tableZone;
			this.currentPlayer = currentPlayer;
			this.completedActionDeferred = completedActionDeferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			// The send is started but not awaited, so completedActionDeferred resolves right after
			// the call is made.
			this._gthis._model.SendMessageAsync(this._gthis.GetPassMessageType(((global::model.Zone) (this.tableZone) )), ((global::model.Player) (this.currentPlayer) ), this._gthis._currentRound);
			this.completedActionDeferred.resolve(true);
			return default(object);
		}
		
		
		public global::model.Zone tableZone;
		
		public global::model.Player currentPlayer;
		
		public global::logic.Deferred<bool> completedActionDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Same behaviour as _715: resolves the main deferred with true and ignores the received value.
	/// </summary>
	public class DurakFacade_SimplePlayerTurnMissedHandle_743__Fun : haxe.lang.Function
	{
		public DurakFacade_SimplePlayerTurnMissedHandle_743__Fun(global::logic.Deferred<bool> mainDeferred) : base(1, 0)
		{
			this.mainDeferred = mainDeferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.mainDeferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> mainDeferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Sends a message for the current player in the current round. It resolves no deferred, and
	/// its true return value is all the chained promise receives.
	/// </summary>
	public class DurakFacade_ExtendedPlayerTurnMissedHandle_771__Fun : haxe.lang.Function
	{
		public DurakFacade_ExtendedPlayerTurnMissedHandle_771__Fun(string[] message, global::model.Player currentPlayer, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.message = message;
			this.currentPlayer = currentPlayer;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			// message[0] is read when the callback runs, not when the object is built, so text
			// written into the shared slot after construction is what gets sent.
			this._gthis._model.SendMessageAsync(this.message[0], ((global::model.Player) (this.currentPlayer) ), this._gthis._currentRound);
			return true;
		}
		
		
		public string[] message;
		
		public global::model.Player currentPlayer;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Receives a list of booleans, ignores its contents and marks the Extended handler's action as
	/// complete.
	/// </summary>
	public class DurakFacade_ExtendedPlayerTurnMissedHandle_779__Fun : haxe.lang.Function
	{
		public DurakFacade_ExtendedPlayerTurnMissedHandle_779__Fun(global::logic.Deferred<bool> completedActionDeferred) : base(1, 0)
		{
			this.completedActionDeferred = completedActionDeferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			// The dynamic value is cast to Array<bool> before it is discarded; a value of another
			// type would fail at this cast.
			global::haxe.root.Array<bool> __fn = ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) )))) );
			this.completedActionDeferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> completedActionDeferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Sends the message held in the shared slot and then resolves completedActionDeferred, without
	/// waiting for the send to finish.
	/// </summary>
	public class DurakFacade_ExtendedPlayerTurnMissedHandle_819__Fun : haxe.lang.Function
	{
		public DurakFacade_ExtendedPlayerTurnMissedHandle_819__Fun(string[] message, global::model.Player currentPlayer, global::logic.Deferred<bool> completedActionDeferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.message = message;
			this.currentPlayer = currentPlayer;
			this.completedActionDeferred = completedActionDeferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this._gthis._model.SendMessageAsync(this.message[0], ((global::model.Player) (this.currentPlayer) ), this._gthis._currentRound);
			this.completedActionDeferred.resolve(true);
			return default(object);
		}
		
		
		public string[] message;
		
		public global::model.Player currentPlayer;
		
		public global::logic.Deferred<bool> completedActionDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Resolves the leave deferred with true once the model has processed the leave, whatever value
	/// it receives.
	/// </summary>
	public class DurakFacade_PlayerLeaveTheGame_847__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerLeaveTheGame_847__Fun(global::logic.Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.deferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> deferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Runs after a list of boolean results arrives. It asks the model to remove the leaver by Id,
	/// passing the surrender flag as a Null&lt;bool&gt; marked as having a value, and chains _847.
	/// </summary>
	public class DurakFacade_PlayerLeaveTheGame_845__Fun : haxe.lang.Function
	{
		public DurakFacade_PlayerLeaveTheGame_845__Fun(global::model.Player leaver, global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis, bool __temp_isSurrender5) : base(1, 0)
		{
			this.leaver = leaver;
			this.deferred = deferred;
			this._gthis = _gthis;
			this.__temp_isSurrender5 = __temp_isSurrender5;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::haxe.root.Array<bool> __fn = ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) )))) );
			this._gthis._model.PlayerLeaveTheGameAsync(this.leaver.Id, new global::haxe.lang.Null<bool>(this.__temp_isSurrender5, true)).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_PlayerLeaveTheGame_847__Fun(this.deferred)) ));
			return default(object);
		}
		
		
		public global::model.Player leaver;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
		public bool __temp_isSurrender5;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Last step of the table-limit calculation, run once the Trash zone has loaded. It resolves
	/// the deferred with the number of cards allowed on the table.
	/// </summary>
	public class DurakFacade_GetMaxCardsOnTableAsync_872__Fun : haxe.lang.Function
	{
		public DurakFacade_GetMaxCardsOnTableAsync_872__Fun(global::model.Zone tableZone, global::model.Zone playerZone, global::logic.Deferred<int> deferred, int[] defenderCardsOnTable, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.tableZone = tableZone;
			this.playerZone = playerZone;
			this.deferred = deferred;
			this.defenderCardsOnTable = defenderCardsOnTable;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::model.Zone trashZone = ((global::model.Zone) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			int maxCardsOnTable = this._gthis._maxCardsOnTable;
			// An empty trash zone means no beat has been discarded yet, so the first-beat limit
			// replaces the normal one.
			if (trashZone.Elements.Count == 0)
			{
				maxCardsOnTable = this._gthis._maxCardsInFirstBeat;
			}
			
			int _g = 0;
			int _g1 = this.tableZone.Subzones.Count;
			while (_g < _g1)
			{
				int i = _g++;
				// A subzone with exactly two elements counts as a beaten pair. The counter is a
				// shared array incremented in place, starting from whatever the caller put in it,
				// and it is not reset here.
				if (this.tableZone.Subzones.Get(i).Elements.Count == 2)
				{
					++ this.defenderCardsOnTable[0];
				}
				
			}
			
			// The result is min(limit, cards in the player zone + beaten pairs). Example: a limit
			// of 6, 3 cards in the player zone and 2 beaten pairs give min(6, 5) = 5. All inputs
			// are whole numbers, so the int cast does not change the value.
			double this1 = ( maxCardsOnTable * 1.0 );
			double a = ( this.playerZone.Elements.Count + ( this.defenderCardsOnTable[0] * 1.0 ) );
			double this2 = global::System.Math.Min(this1, a);
			this.deferred.resolve(((int) (this2) ));
			return default(object);
		}
		
		
		public global::model.Zone tableZone;
		
		public global::model.Zone playerZone;
		
		public global::logic.Deferred<int> deferred;
		
		public int[] defenderCardsOnTable;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Receives the player zone, then loads the Trash zone and hands the table zone, player zone
	/// and shared counter to _872.
	/// </summary>
	public class DurakFacade_GetMaxCardsOnTableAsync_870__Fun : haxe.lang.Function
	{
		public DurakFacade_GetMaxCardsOnTableAsync_870__Fun(global::model.Zone tableZone, global::logic.Deferred<int> deferred, int[] defenderCardsOnTable, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.tableZone = tableZone;
			this.deferred = deferred;
			this.defenderCardsOnTable = defenderCardsOnTable;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::model.Zone playerZone = ((global::model.Zone) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			this._gthis.GetZoneAsync("Trash").then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_GetMaxCardsOnTableAsync_872__Fun(((global::model.Zone) (this.tableZone) ), ((global::model.Zone) (playerZone) ), this.deferred, this.defenderCardsOnTable, this._gthis)) ));
			return default(object);
		}
		
		
		public global::model.Zone tableZone;
		
		public global::logic.Deferred<int> deferred;
		
		public int[] defenderCardsOnTable;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Answers whether the zone holds more elements than the captured subzone count. For example, 3
	/// elements against 2 subzones gives true, and 2 against 2 gives false.
	/// </summary>
	public class DurakFacade_CanDefenderTransferCardAsync_934__Fun : haxe.lang.Function
	{
		public DurakFacade_CanDefenderTransferCardAsync_934__Fun(int subzonesWithElements) : base(1, 0)
		{
			this.subzonesWithElements = subzonesWithElements;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::model.Zone elements = ((global::model.Zone) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			return ( elements.Elements.Count > this.subzonesWithElements );
		}
		
		
		public int subzonesWithElements;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Resolves calcPrizeDeferred with true once the finished player's record is stored.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_984__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_984__Fun(global::logic.Deferred<bool> calcPrizeDeferred) : base(1, 0)
		{
			this.calcPrizeDeferred = calcPrizeDeferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.calcPrizeDeferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> calcPrizeDeferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Receives the FinishedPlayerInfo returned by CalculatePrize and stores it through the model's
	/// PlayerFinishedGameAsync before releasing calcPrizeDeferred.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_982__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_982__Fun(global::logic.Deferred<bool> calcPrizeDeferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.calcPrizeDeferred = calcPrizeDeferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::model.FinishedPlayerInfo __fn = ((global::model.FinishedPlayerInfo) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			this._gthis._model.PlayerFinishedGameAsync(((global::model.FinishedPlayerInfo) (__fn) )).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_984__Fun(this.calcPrizeDeferred)) ));
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> calcPrizeDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Receives the game's Bet value as a string and starts the prize calculation for the player
	/// who just finished.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_979__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_979__Fun(global::model.FinishedPlayerInfo finishedPlayer, global::logic.Deferred<bool> calcPrizeDeferred, global::gameLogic.durak.DurakFacade _gthis, bool __temp_haveLeaver6) : base(1, 0)
		{
			this.finishedPlayer = finishedPlayer;
			this.calcPrizeDeferred = calcPrizeDeferred;
			this._gthis = _gthis;
			this.__temp_haveLeaver6 = __temp_haveLeaver6;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			string bet = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toString(__fn_float1) : haxe.lang.Runtime.toString(__fn_dyn1) );
			// Std.parseInt returns a nullable int, and its value is read directly here.
			int value = ((int) (global::haxe.root.Std.parseInt(((string) (bet) )).@value) );
			// The arguments passed are the finisher's info, the bet, false, the facade's initial
			// player count, the captured leaver flag and the model's IsNoPrizeCalculation flag;
			// _982 continues with the result.
			this._gthis._endGameHandler.CalculatePrize(((global::model.FinishedPlayerInfo) (this.finishedPlayer) ), value, false, this._gthis._initialPlayersCount, this.__temp_haveLeaver6, new global::haxe.lang.Null<bool>(this._gthis._model.IsNoPrizeCalculation, true)).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_982__Fun(this.calcPrizeDeferred, this._gthis)) ));
			return default(object);
		}
		
		
		public global::model.FinishedPlayerInfo finishedPlayer;
		
		public global::logic.Deferred<bool> calcPrizeDeferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
		public bool __temp_haveLeaver6;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Resolves the outer state-change deferred with true after the model has stored the new state.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_999__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_999__Fun(global::logic.Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool __leave = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this.deferred.resolve(true);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> deferred;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Runs once prize handling is settled and writes the new state to the model for the facade's
	/// game id; _999 then resolves the outer deferred.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_997__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_997__Fun(string state, global::model.Player player, global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.state = state;
			this.player = player;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool sendFinish = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this._gthis._model.SetPlayerStateAsync(((global::model.Player) (this.player) ), this.state, this._gthis._gameId).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_999__Fun(this.deferred)) ));
			return default(object);
		}
		
		
		public string state;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Applies a state change to a player. When the new state is Ended or Leave, it records a
	/// finishing place and may first calculate a prize; in every case that gets past the
	/// unchanged-state check, the model write waits for calcPrizeDeferred.
	/// </summary>
	public class DurakFacade_SetPlayerStateAsync_959__Fun : haxe.lang.Function
	{
		public DurakFacade_SetPlayerStateAsync_959__Fun(string state, global::model.Player player, global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis, bool __temp_haveLeaver6) : base(1, 0)
		{
			this.state = state;
			this.player = player;
			this.deferred = deferred;
			this._gthis = _gthis;
			this.__temp_haveLeaver6 = __temp_haveLeaver6;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool sendFinish = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			global::logic.Deferred<bool> calcPrizeDeferred = new global::logic.Deferred<bool>();
			// If the state is unchanged, the deferred is resolved with true and nothing is written
			// or recorded.
			if (! string.Equals(this.player.State, this.state))
			{
				// The local Player object is updated at once, while the model write happens later
				// in _997.
				this.player.State = this.state;
				if (string.Equals(this.state, global::model.StateType.Ended) || string.Equals(this.state, global::model.StateType.Leave))
				{
					// The finishing place is one more than the number already finished. For
					// example, with 2 entries already in _finishedPlayers, this player gets place
					// 3.
					global::model.FinishedPlayerInfo finishedPlayer = new global::model.FinishedPlayerInfo(( this._gthis._finishedPlayers.Count + 1 ), this.player.Name, this.player.Id, this.player.Avatars);
					this._gthis._finishedPlayers.Add(((global::model.FinishedPlayerInfo) (finishedPlayer) ));
					// Prizes are skipped once the count exceeds PlayersCountInitially - 2. Example
					// with 4 initial players (threshold 2): the first and second finishers (counts
					// 1 and 2) get a prize calculation, and the third (count 3) does not.
					if (( this._gthis._finishedPlayers.Count > ( this._gthis._model.PlayersCountInitially - 2 ) ))
					{
						calcPrizeDeferred.resolve(true);
					}
					else
					{
						// Prize path: the Bet game data is read, then _979 calculates the prize,
						// _982 stores the record and _984 resolves calcPrizeDeferred.
						this._gthis._model.GetGameDataAsync("Bet", this._gthis.GameId).then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_979__Fun(((global::model.FinishedPlayerInfo) (finishedPlayer) ), calcPrizeDeferred, this._gthis, this.__temp_haveLeaver6)) ));
					}
					
				}
				else
				{
					calcPrizeDeferred.resolve(true);
				}
				
				// Because the state write waits on calcPrizeDeferred, any prize record is stored
				// before the model sees the new state.
				calcPrizeDeferred.promise().then<object>(((haxe.lang.Function) (new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_997__Fun(this.state, ((global::model.Player) (this.player) ), this.deferred, this._gthis)) ));
			}
			else
			{
				this.deferred.resolve(true);
			}
			
			return default(object);
		}
		
		
		public string state;
		
		public global::model.Player player;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
		public bool __temp_haveLeaver6;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Checks whether a player has finished the game, first in the live player list and then in the
	/// facade's _finishedPlayers. The deferred is resolved with the same boolean the callback
	/// returns.
	/// </summary>
	public class DurakFacade_IsPlayerFinished_1042__Fun : haxe.lang.Function
	{
		public DurakFacade_IsPlayerFinished_1042__Fun(string playerId, global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.playerId = playerId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::logic.List<global::model.Player> myPlayers = ((global::logic.List<global::model.Player>) (( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? __fn_float1 : __fn_dyn1 )) );
			bool wasFound = false;
			global::logic.ListIterator<global::model.Player> iterator = myPlayers.iterator();
			while (iterator.hasNext())
			{
				global::model.Player p = iterator.next();
				// A matching player in the Ended state gives true at once. A match in any other
				// state keeps looping and sets wasFound, which later skips the finished-list
				// lookup and leads to false.
				if (string.Equals(p.Id, this.playerId))
				{
					wasFound = true;
					if (string.Equals(p.State, global::model.StateType.Ended))
					{
						this.deferred.resolve(true);
						return true;
					}
					
				}
				
			}
			
			// Only a player missing from the live list is looked up by Id in _finishedPlayers.
			if (! wasFound)
			{
				global::logic.ListIterator<global::model.FinishedPlayerInfo> finishedIterator = this._gthis._finishedPlayers.iterator();
				while (finishedIterator.hasNext())
				{
					global::model.FinishedPlayerInfo finishedPlayer = finishedIterator.next();
					if (string.Equals(finishedPlayer.Id, this.playerId))
					{
						this.deferred.resolve(true);
						return true;
					}
					
				}
				
			}
			
			this.deferred.resolve(false);
			return false;
		}
		
		
		public string playerId;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// After an action completes with a boolean result, it removes that action from the player's
	/// pending list and then passes the result on to the deferred.
	/// </summary>
	public class DurakFacade_CompleteActionAsync_1136__Fun : haxe.lang.Function
	{
		public DurakFacade_CompleteActionAsync_1136__Fun(global::logic.List<global::model.ActionDescription> playerActions, global::logic.Deferred<bool> deferred, global::model.ActionDescription action) : base(1, 0)
		{
			this.playerActions = playerActions;
			this.deferred = deferred;
			this.action = action;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool result = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			global::model.ActionDescription actionToRemove = default(global::model.ActionDescription);
			global::logic.ListIterator<global::model.ActionDescription> iterator = this.playerActions.iterator();
			while (iterator.hasNext())
			{
				global::model.ActionDescription a = iterator.next();
				// Matching is by ActionId, and the list's own element is removed rather than the
				// captured action object; only the first match is taken out.
				if (string.Equals(a.ActionId, this.action.ActionId))
				{
					actionToRemove = a;
					break;
				}
				
			}
			
			// An action that is not in the list leaves the list unchanged, but the result is still
			// resolved.
			if (actionToRemove != default(global::model.ActionDescription))
			{
				this.playerActions.Remove(((global::model.ActionDescription) (actionToRemove) ));
			}
			
			this.deferred.resolve(result);
			return default(object);
		}
		
		
		public global::logic.List<global::model.ActionDescription> playerActions;
		
		public global::logic.Deferred<bool> deferred;
		
		public global::model.ActionDescription action;
		
	}
}

namespace gameLogic.durak
{
	/// <summary>
	/// Whatever result arrives, it puts the model back into the GetAction state and resolves the
	/// deferred with false.
	/// </summary>
	public class DurakFacade_CompleteActionAsync_1167__Fun : haxe.lang.Function
	{
		public DurakFacade_CompleteActionAsync_1167__Fun(global::logic.Deferred<bool> deferred, global::gameLogic.durak.DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool result = ( (__fn_dyn1 == haxe.lang.Runtime.undefined) ? haxe.lang.Runtime.toBool(__fn_float1) : Runtime.toBool(__fn_dyn1) );
			this._gthis._model.State = global::model.GameState.GetAction;
			this.deferred.resolve(false);
			return default(object);
		}
		
		
		public global::logic.Deferred<bool> deferred;
		
		public global::gameLogic.durak.DurakFacade _gthis;
		
	}
}
