/*
 * Holds the callback objects that drive several asynchronous flows on a DurakFacade: building a
 * GameDataState snapshot, creating and shuffling the deck at init, marking the first deal,
 * comparing two cards against the trump suit, handling a player who disconnects or leaves, and
 * deciding whether a player's turn timeout should start. Each class is a one-argument Function.
 * Its constructor stores the values the next step needs, and its invoke method receives the
 * previous promise's result. It then starts the next asynchronous call with a new callback object
 * or resolves the Deferred passed down the chain. Values that a later step must see replaced
 * travel in one-element arrays (players1, leftPlayer), so a change made in one step is visible to
 * every step after it.
 */
using gameLogic.durak;
using logic;
using model;
using haxe.lang;

namespace gameLogic.durak
{
	/// <summary>
	/// Last step of the per-player timeout query while the state is built. It stores the player's
	/// flag in state.NeedToStartTimeout under the player's id and passes it on, so Promise.all in
	/// the 173 step gets one bool per player.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_181__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_181__Fun(GameDataState state, Player player4) : base(1, 0)
		{
			this.state = state;
			this.player4 = player4;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			// The runtime delivers the argument in __fn_dyn1, or in __fn_float1 when __fn_dyn1
			// equals Runtime.undefined. Every invoke method in this file unpacks its argument this
			// way.
			bool needToStart = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			this.state.NeedToStartTimeout.Set(this.player4.Id, needToStart);
			return needToStart;
		}
		
		
		public GameDataState state;
		
		public Player player4;
	}


	/// <summary>
	/// Final step of the state-building chain: turns the stored "Bet" game data into state.Bet and
	/// hands the finished state to whoever awaits the Deferred.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_221__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_221__Fun(GameDataState state, Deferred<GameDataState> deferred) : base(1, 0)
		{
			this.state = state;
			this.deferred = deferred;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			string data = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toString(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toString(((object) (__fn_dyn1) ));
			// Std.parseInt turns the stored text into a nullable int. For example, stored text
			// "100" gives Bet 100.
			global::haxe.lang.Null<int> bet = global::haxe.root.Std.parseInt(data);
			this.state.Bet = bet.value;
			// This is the only place the chain begun at the 138 step resolves its Deferred, so
			// awaiting callers see the state only after every earlier step has filled it.
			this.deferred.resolve(this.state);
			return null;
		}
		
		
		public GameDataState state;
		
		public Deferred<GameDataState> deferred;
	}


	/// <summary>
	/// Runs once every per-player timeout flag is recorded. It copies zones, hand zones, players,
	/// trump and table subzones into the state, then requests the stored bet.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_189__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_189__Fun(global::haxe.root.Array<object> zones, string trump, GameDataState state, List<Player>[] players1, global::haxe.root.Array<object> playerHandZones, Deferred<GameDataState> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.zones = zones;
			this.trump = trump;
			this.state = state;
			this.players1 = players1;
			this.playerHandZones = playerHandZones;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{ 
			// The per-player flags were already written to state.NeedToStartTimeout by the 181
			// callbacks, so this list is only unpacked.
			global::haxe.root.Array<bool> results = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) ))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) );
			
			Zone zone;
			// Zones and Elements are replaced with new collections, so entries from an earlier
			// preparation of the same state object are not carried over.
			this.state.Zones = new List<Zone>();
			this.state.Elements = new Dictionary<string, List<Element>>();
			{
				int i = 0;
				while (i < this.zones.length)
				{
					zone = ((Zone) (this.zones[i]) );
					i++;
					this.state.Zones.Add(zone);
					// Elements maps each zone name to that zone's Elements list, so later code can
					// look up cards by zone name.
					this.state.Elements.Set(zone.Name, zone.Elements);
				}
			}
			
			// Hand zones are added after all entries of zones, in the order the 142 step requested
			// them.
			Zone playerHandZone;
			{
				int i1 = 0;
				while (i1 < this.playerHandZones.length)
				{
					playerHandZone = ((Zone) (this.playerHandZones[i1]) );
					i1++;
					this.state.Zones.Add(playerHandZone);
					this.state.Elements.Set(playerHandZone.Name, playerHandZone.Elements);
				}
			}
			
			Player player;
			this.state.Players = new List<Player>();
			// players1[0] may have been replaced by the 142 step with a filtered list, so players
			// named in leavedPlayersId are not added here.
			ListIterator<Player> playerIterator = (this.players1[0]).iterator();
			while (playerIterator.hasNext())
			{
				player = playerIterator.next();
				this.state.Players.Add(player);
			}
			
			this.state.Trump = trump;
			this.state.TableSubzones = new List<Zone>();
			// The subzones of the entry at index 2 of zones are listed in TableSubzones and also
			// registered in Elements by name. This step expects zones to hold at least three
			// entries.
			ListIterator<Zone> subZoneIterator = ((Zone) (this.zones[2]) ).Subzones.iterator();
			while (subZoneIterator.hasNext())
			{
				Zone subZone = subZoneIterator.next();
				this.state.TableSubzones.Add(subZone);
				this.state.Elements.Set(subZone.Name, subZone.Elements);
			}
			
			// The bet is fetched last. The 221 callback parses it and resolves the Deferred.
			this._gthis.@_model.GetGameDataAsync("Bet", this._gthis.GameId).then<object>(((gameLogic.durak.DurakFacade_PrepareGameStateDataAsync_221__Fun) (new gameLogic.durak.DurakFacade_PrepareGameStateDataAsync_221__Fun(this.state, this.deferred)) ));
			return null;
		}
		
		
		public global::haxe.root.Array<object> zones;
		
		public string trump;
		
		public GameDataState state;
		
		public List<Player>[] players1;
		
		public global::haxe.root.Array<object> playerHandZones;
		
		public Deferred<GameDataState> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Receives the players' hand zones, then asks, for each remaining player, whether that
	/// player's timeout should start.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_173__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_173__Fun(global::haxe.root.Array<object> zones, string trump, GameDataState state, List<Player>[] players1, Deferred<GameDataState> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.zones = zones;
			this.trump = trump;
			this.state = state;
			this.players1 = players1;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::haxe.root.Array<object> playerHandZones = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1)) ))) ) : ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1) ))) );
			
			// The dictionary must exist before any per-player promise is chained, because each 181
			// callback writes into it.
			this.state.NeedToStartTimeout = new Dictionary<string, bool>();
			List<Promise<bool>> result = new List<Promise<bool>>();
			Player player;
			ListIterator<Player> playerIterator = (this.players1[0]).iterator();
			while (playerIterator.hasNext())
			{
				player = playerIterator.next();
				// Each player gets their own 181 callback, which captures that player, so every
				// answer is stored under the right id.
				result.Add(this._gthis.NeedToStartPlayerTimeoutAsync(player.Id).then<bool>(((DurakFacade_PrepareGameStateDataAsync_181__Fun) (new DurakFacade_PrepareGameStateDataAsync_181__Fun(this.state, player)) )));
			}
			
			// Promise.all waits for every per-player answer. The hand zones received here are
			// passed to the 189 step, which adds them to the state.
			Promise<object>.all<bool>(result).then<object>(((DurakFacade_PrepareGameStateDataAsync_189__Fun) (new DurakFacade_PrepareGameStateDataAsync_189__Fun(this.zones, this.trump, this.state, this.players1, playerHandZones, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public global::haxe.root.Array<object> zones;
		
		public string trump;
		
		public GameDataState state;
		
		public List<Player>[] players1;
		
		public Deferred<GameDataState> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Receives the trump value, removes players who left, and requests each remaining player's
	/// hand zone.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_142__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_142__Fun(global::haxe.root.Array<object> zones, GameDataState state, List<Player>[] players1, List<string> leavedPlayersId, Deferred<GameDataState> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.zones = zones;
			this.state = state;
			this.players1 = players1;
			this.leavedPlayersId = leavedPlayersId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			string trump = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toString(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toString(((object) (__fn_dyn1) ));
			// When leavedPlayersId is empty, the player list is kept as it is.
			if (this.leavedPlayersId.Count > 0)
			{
				List<Player> realPlayers = new List<Player>();
				Player player;
				ListIterator<Player> playerIterator = (this.players1[0]).iterator();
				while (playerIterator.hasNext())
				{
					player = playerIterator.next();
					// stayOnGame becomes true when the player's Id matches an entry in
					// leavedPlayersId, and only players for which it stays false are kept.
					// Example: players A, B, C with leavedPlayersId ["B"] give realPlayers [A, C].
					bool stayOnGame = false;
					string leavedId;
					ListIterator<string> leavedIterator = this.leavedPlayersId.iterator();
					while (leavedIterator.hasNext())
					{
						leavedId = leavedIterator.next();
						if (global::System.String.Equals(leavedId, player.Id))
						{
							stayOnGame = true;
							break;
						}
					}
					
					if ( ! (stayOnGame) )
					{
						realPlayers.Add(player);
					}
				}
				
				// The filtered list replaces the one inside the shared array, so the 173 and 189
				// steps, which read players1[0], see it.
				this.players1[0] = realPlayers;
			}
			
			List<Promise<Zone>> result = new List<Promise<Zone>>();
			Player player1;
			ListIterator<Player> playerIterator1 = (this.players1[0]).iterator();
			while (playerIterator1.hasNext())
			{
				player1 = playerIterator1.next();
				// Each player's Zones map holds the hand zone's name under the key "Hand";
				// GetZoneAsync loads the zone itself by that name.
				string handZoneName = ((string) (player1.Zones.Get("Hand")) );
				result.Add(this._gthis.GetZoneAsync(handZoneName));
			}
			
			// trump is carried through the 173 and 189 steps until it is written to state.Trump.
			Promise<object>.all<Zone>(result).then<object>(((DurakFacade_PrepareGameStateDataAsync_173__Fun) (new DurakFacade_PrepareGameStateDataAsync_173__Fun(this.zones, trump, this.state, this.players1, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public global::haxe.root.Array<object> zones;
		
		public GameDataState state;
		
		public List<Player>[] players1;
		
		public List<string> leavedPlayersId;
		
		public Deferred<GameDataState> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Second step of the state-building chain: receives every player of the game, then fetches the
	/// "Trump" game data.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_140__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_140__Fun(global::haxe.root.Array<object> zones, GameDataState state, List<string> leavedPlayersId, Deferred<GameDataState> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.zones = zones;
			this.state = state;
			this.leavedPlayersId = leavedPlayersId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			List<Player> players = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((List<Player>) ((object) (__fn_float1)) ) : ((List<Player>) (__fn_dyn1) );
			// The list goes into a one-element array so the 142 step can swap in a filtered list
			// that later steps will read.
			List<Player>[] players1 = new List<Player>[]{players};
			this._gthis.@_model.GetGameDataAsync("Trump", this._gthis.GameId).then<object>(((DurakFacade_PrepareGameStateDataAsync_142__Fun) (new DurakFacade_PrepareGameStateDataAsync_142__Fun(this.zones, this.state, players1, this.leavedPlayersId, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public global::haxe.root.Array<object> zones;
		
		public GameDataState state;
		
		public List<string> leavedPlayersId;
		
		public Deferred<GameDataState> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// First callback of the state-building chain: receives the zones array and fetches all players
	/// of the game, passing zones on unchanged for the 189 step.
	/// </summary>
	public class DurakFacade_PrepareGameStateDataAsync_138__Fun : Function
	{
		public DurakFacade_PrepareGameStateDataAsync_138__Fun(GameDataState state, List<string> leavedPlayersId, Deferred<GameDataState> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.state = state;
			this.leavedPlayersId = leavedPlayersId;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::haxe.root.Array<object> zones = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1)) ))) ) : ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1) ))) );
			this._gthis.@_model.GetAllPlayersAsync(this._gthis.GameId).then<object>(((DurakFacade_PrepareGameStateDataAsync_140__Fun) (new DurakFacade_PrepareGameStateDataAsync_140__Fun(zones, this.state, this.leavedPlayersId, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public GameDataState state;
		
		public List<string> leavedPlayersId;
		
		public Deferred<GameDataState> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Ends the manual-setup branch of init by resolving the Deferred with the bool that SetupCards
	/// produced.
	/// </summary>
	public class DurakFacade_InitAsync_244__Fun : Function
	{
		public DurakFacade_InitAsync_244__Fun(Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool data = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(data);
			return data;
		}
		
		
		public Deferred<bool> deferred;
	}


	/// <summary>
	/// Ends the automatic deck build by resolving the Deferred with true once UpdateZoneAsync
	/// settles, whatever bool that call delivers.
	/// </summary>
	public class DurakFacade_InitAsync_297__Fun : Function
	{
		public DurakFacade_InitAsync_297__Fun(Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool data = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(true);
			return true;
		}
		
		
		public Deferred<bool> deferred;
	}


	/// <summary>
	/// Shuffles the deck zone in memory until the final pass satisfies CheckDeckForFiveSimpleCards,
	/// then saves the zone.
	/// </summary>
	public class DurakFacade_InitAsync_276__Fun : Function
	{
		public DurakFacade_InitAsync_276__Fun(Deferred<bool> deferred, Zone deckZone, DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this.deckZone = deckZone;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			List<Player> players = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((List<Player>) ((object) (__fn_float1)) ) : ((List<Player>) (__fn_dyn1) );
			int i = 0;
			// The loop always shuffles at least once and otherwise runs _sortIterations passes. On
			// the last pass, a false result from CheckDeckForFiveSimpleCards steps i back so
			// another shuffle and check follow. Example with _sortIterations 3: i reaches 1, 2, 3;
			// a false check drops it to 2; the next shuffle raises it to 3, and a true check then
			// ends the loop after four shuffles.
			while (true)
			{
				this._gthis.@_model.ZoneElementsRandomSort(this.deckZone);
				i++;
				if ((i == this._gthis.@_sortIterations) && ( ! (this._gthis.CheckDeckForFiveSimpleCards(players, this.deckZone.Elements)) ))
				{
					i--;
				}
				
				
				if ( ! (i < this._gthis.@_sortIterations) )
				{
					break;
				}
				
			}
			
			// The zone is written back only after the loop ends, so the saved order is the one
			// that passed the last check.
			this._gthis.@_model.UpdateZoneAsync(this.deckZone, this._gthis.GameId).then<bool>(((DurakFacade_InitAsync_297__Fun) (new DurakFacade_InitAsync_297__Fun(this.deferred)) ));
			return null;
		}
		
		
		public Deferred<bool> deferred;
		
		public Zone deckZone;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Runs after every card creation has finished and loads all players, which the check in the
	/// 276 step needs.
	/// </summary>
	public class DurakFacade_InitAsync_274__Fun : Function
	{
		public DurakFacade_InitAsync_274__Fun(Deferred<bool> deferred, Zone deckZone, DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this.deckZone = deckZone;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::haxe.root.Array<bool> data = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) ))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) );
			this._gthis.@_model.GetAllPlayersAsync(this._gthis.@_gameId).then<object>(((DurakFacade_InitAsync_276__Fun) (new DurakFacade_InitAsync_276__Fun(this.deferred, this.deckZone, this._gthis)) ));
			return true;
		}
		
		
		public Deferred<bool> deferred;
		
		public Zone deckZone;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Builds the deck: receives the "Deck" zone and creates one element for each suit and admitted
	/// value.
	/// </summary>
	public class DurakFacade_InitAsync_253__Fun : Function
	{
		public DurakFacade_InitAsync_253__Fun(Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			Zone deckZone = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((Zone) ((object) (__fn_float1)) ) : ((Zone) (__fn_dyn1) );
			List<Promise<bool>> result = new List<Promise<bool>>();
			string suit;
			// Iterating CardSuits and CardValues yields their string keys, and a value is used
			// only when IsCardExistsInDeck accepts it. With 4 suits and 9 admitted values, for
			// example, the deck gets 36 elements and 36 creation promises.
			DictionaryIterator<string, int> suitIterator = (this._gthis.CardSuits).iterator();
			while (suitIterator.hasNext())
			{
				suit = suitIterator.next();
				string value;
				DictionaryIterator<string, int> valueIterator = (this._gthis.CardValues).iterator();
				while (valueIterator.hasNext())
				{
					value = valueIterator.next();
					if (this._gthis.IsCardExistsInDeck(value))
					{
						Element element = this._gthis.CreateElement(suit, value);
						// The element is added to the in-memory deck before its creation is
						// confirmed, so the later shuffle and UpdateZoneAsync work on the complete
						// list.
						deckZone.Elements.Add(element);
						result.Add(this._gthis.@_model.FinishElementCreationAsync(element, deckZone.Name, this._gthis.GameId));
					}
				}
				
			}
			
			// Promise.all waits for every FinishElementCreationAsync call before players are
			// loaded and the deck is shuffled.
			Promise<object>.all<bool>(result).then<bool>(((DurakFacade_InitAsync_274__Fun) (new DurakFacade_InitAsync_274__Fun(this.deferred, deckZone, this._gthis)) ));
			return true;
		}
		
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Entry of the init chain: receives whether setup is manual and chooses the branch. Both
	/// branches end by resolving the same Deferred.
	/// </summary>
	public class DurakFacade_InitAsync_240__Fun : Function
	{
		public DurakFacade_InitAsync_240__Fun(ManualSetup manualSetup, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.manualSetup = manualSetup;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool manual = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			// In manual mode card placement is left to manualSetup; otherwise the deck is built,
			// shuffled and saved by the 253, 274, 276 and 297 steps.
			if (manual)
			{
				this.manualSetup.SetupCards().then<bool>(((DurakFacade_InitAsync_244__Fun) (new DurakFacade_InitAsync_244__Fun(this.deferred)) ));
			}
			else
			{
				this._gthis.GetZoneAsync("Deck").then<bool>(((DurakFacade_InitAsync_253__Fun) (new DurakFacade_InitAsync_253__Fun(this.deferred, this._gthis)) ));
			}
			
			return manual;
		}
		
		
		public ManualSetup manualSetup;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// After the first deal, sets the model's state to GameState.GetAction and passes the received
	/// bool through unchanged.
	/// </summary>
	public class DurakFacade_SetupFirstDealAsync_383__Fun : Function
	{
		public DurakFacade_SetupFirstDealAsync_383__Fun(DurakFacade _gthis) : base(1, 0)
		{
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool data = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			this._gthis.@_model.State = GameState.GetAction;
			return data;
		}
		
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Orders two cards using the trump suit it receives: -1 when only firstElement has the trump
	/// suit, 1 when only secondElement has it, and the CompareCardsByValue result when both or
	/// neither do. Example: with trump suit T, a first card of suit T against a second card of
	/// another suit gives -1, whatever their values.
	/// </summary>
	public class DurakFacade_CompareElementsAsync_414__Fun : Function
	{
		public DurakFacade_CompareElementsAsync_414__Fun(Element secondElement, Element firstElement, DurakFacade _gthis) : base(1, 1)
		{
			this.secondElement = secondElement;
			this.firstElement = firstElement;
			this._gthis = _gthis;
		}
		
		
		/// <summary>
		/// This overrides the double-returning invoke, so the comparison reaches the caller as a
		/// number.
		/// </summary>
		public  override double __hx_invoke1_f(double __fn_float1, object __fn_dyn1)
		{
			string trumpSuit = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toString(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toString(((object) (__fn_dyn1) ));
			if (global::System.String.Equals(((string) (this.firstElement.Parameters.Get("Suit")) ), trumpSuit) && ( ! (global::System.String.Equals(((string) (this.secondElement.Parameters.Get("Suit")) ), trumpSuit)) ))
			{
				return ((double) (- (1)) );
			}
			
			if (( ! (global::System.String.Equals(((string) (this.firstElement.Parameters.Get("Suit")) ), trumpSuit)) ) && global::System.String.Equals(((string) (this.secondElement.Parameters.Get("Suit")) ), trumpSuit))
			{
				return 1;
			}
			
			return ((double) (this._gthis.CompareCardsByValue(this.firstElement, this.secondElement)) );
		}
		
		
		public Element secondElement;
		
		public Element firstElement;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Used when the disconnected player was not found: once every player is set to Ended, marks
	/// the round ended and resolves true.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_455__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_455__Fun(Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			global::haxe.root.Array<bool> _ = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) ))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) ))) );
			this._gthis.@_model.SetRoundEnded(RoundEndedReason.DefenderBeatOffAllCards);
			this.deferred.resolve(true);
			return null;
		}
		
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Resolves true once PlayerLeaveTheGame settles, ignoring its result.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_476__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_476__Fun(Deferred<bool> deferred) : base(1, 0)
		{
			this.deferred = deferred;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool _ = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(true);
			return null;
		}
		
		
		public Deferred<bool> deferred;
	}


	/// <summary>
	/// Receives the table zone after a departing attacker's hand was moved to trash.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_507__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_507__Fun(Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			Zone tableZone = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((Zone) ((object) (__fn_float1)) ) : ((Zone) (__fn_dyn1) );
			// The round is ended when the table has no subzones, or a single subzone with no
			// elements. Example: one subzone holding 0 elements ends it, one holding 2 does not.
			if ((tableZone.Subzones.Count == 0) || (((tableZone.Subzones.Count == 1) && (tableZone.Subzones.Get(0).Elements.Count == 0))))
			{
				this._gthis.@_model.SetRoundEnded(RoundEndedReason.DefenderBeatOffAllCards);
			}
			
			this.deferred.resolve(true);
			return null;
		}
		
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Runs after the departing player's hand was moved to trash and settles the round according to
	/// that player's role.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_503__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_503__Fun(Player[] leftPlayer, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.leftPlayer = leftPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool _ = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			// An attacker leads to a table check in the 507 step, a defender ends the round at
			// once, and a player with neither role only resolves.
			if (this.leftPlayer[0].Roles.Contains(RoleType.Attacker))
			{
				this._gthis.GetZoneAsync("Table").then<object>(((DurakFacade_PlayerDisconnectedAsync_507__Fun) (new DurakFacade_PlayerDisconnectedAsync_507__Fun(this.deferred, this._gthis)) ));
			}
			else
			{
				if (this.leftPlayer[0].Roles.Contains(RoleType.Defender))
				{
					this._gthis.@_model.SetRoundEnded(RoundEndedReason.DefenderBeatOffAllCards);
					this.deferred.resolve(true);
				}
				else
				{
					this.deferred.resolve(true);
				}
				
			}
			
			return null;
		}
		
		
		public Player[] leftPlayer;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Receives the Trash zone and moves every element of the departing player's hand into it.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_494__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_494__Fun(Zone playerZone, Player[] leftPlayer, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.playerZone = playerZone;
			this.leftPlayer = leftPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			Zone trashZone = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((Zone) ((object) (__fn_float1)) ) : ((Zone) (__fn_dyn1) );
			// If either zone failed to load, the chain stops here and resolves false. This is the
			// only path in the disconnect flow that resolves false.
			if (( this.playerZone == null ) || ( trashZone == null ))
			{
				this.deferred.resolve(false);
				return null;
			}
			
			// The 503 step runs only after the move has settled.
			this._gthis.@_model.MoveAllElementsFromZoneAsync(this.playerZone, trashZone, "Game", this._gthis.@_gameId).then<object>(((DurakFacade_PlayerDisconnectedAsync_503__Fun) (new DurakFacade_PlayerDisconnectedAsync_503__Fun(this.leftPlayer, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public Zone playerZone;
		
		public Player[] leftPlayer;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Receives the departing player's hand zone, then loads the Trash zone.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_492__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_492__Fun(Player[] leftPlayer, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.leftPlayer = leftPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			Zone playerZone = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((Zone) ((object) (__fn_float1)) ) : ((Zone) (__fn_dyn1) );
			this._gthis.GetZoneAsync("Trash").then<object>(((DurakFacade_PlayerDisconnectedAsync_494__Fun) (new DurakFacade_PlayerDisconnectedAsync_494__Fun(playerZone, this.leftPlayer, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public Player[] leftPlayer;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Runs after the player is marked Disconnected and loads that player's hand zone by the name
	/// stored under "Hand".
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_490__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_490__Fun(Player[] leftPlayer, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.leftPlayer = leftPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			bool _ = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1);
			string handZoneName = ((string) (this.leftPlayer[0].Zones.Get("Hand")) );
			this._gthis.GetZoneAsync(handZoneName).then<object>(((DurakFacade_PlayerDisconnectedAsync_492__Fun) (new DurakFacade_PlayerDisconnectedAsync_492__Fun(this.leftPlayer, this.deferred, this._gthis)) ));
			return null;
		}
		
		
		public Player[] leftPlayer;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Entry of the disconnect handling: receives all players and searches for the one whose Id
	/// equals playerId.
	/// </summary>
	public class DurakFacade_PlayerDisconnectedAsync_433__Fun : Function
	{
		public DurakFacade_PlayerDisconnectedAsync_433__Fun(string playerId, Player[] leftPlayer, bool isLeave, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0)
		{
			this.playerId = playerId;
			this.leftPlayer = leftPlayer;
			this.isLeave = isLeave;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			List<Player> players = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((List<Player>) ((object) (__fn_float1)) ) : ((List<Player>) (__fn_dyn1) );
			Player player;
			ListIterator<Player> playerIterator = players.iterator();
			while (playerIterator.hasNext())
			{
				player = playerIterator.next();
				if (global::System.String.Equals(player.Id, this.playerId))
				{
					// The match goes into the shared one-element array, so every later step reads
					// the same player.
					this.leftPlayer[0] = player;
					break;
				}
				
			}
			
			// If the slot is still null after the search, an error is logged and every player is
			// set to Ended before the round is marked ended.
			if ((this.leftPlayer[0]) == null)
			{
				global::logic.Logger.WriteError(global::haxe.lang.Runtime.concat("Disconnected player not found! ", this.playerId));
				List<Promise<bool>> result = new List<Promise<bool>>();
				Player player1;
				ListIterator<Player> playerIterator1 = players.iterator();
				while (playerIterator1.hasNext())
				{
					player1 = playerIterator1.next();
					result.Add(this._gthis.SetPlayerStateAsync(player1, model.StateType.Ended, default(global::haxe.lang.Null<bool>)));
				}
				
				Promise<object>.all<bool>(result).then<object>(((DurakFacade_PlayerDisconnectedAsync_455__Fun) (new DurakFacade_PlayerDisconnectedAsync_455__Fun(this.deferred, this._gthis)) ));
			}
			else if (global::System.String.Equals(((string) (this.leftPlayer[0].State) ), model.StateType.Ended))
			{
				// Reached when the player's State is already Ended, so nothing else changes.
				this.deferred.resolve(true);
			}
			else if (this.isLeave)
			{
				// For a leave, PlayerLeaveTheGame runs only if the player is not already in Leave
				// state; a repeated leave just resolves true.
				if ( ! (global::System.String.Equals(((string) (this.leftPlayer[0].State) ), model.StateType.Leave)) )
				{
					this._gthis.PlayerLeaveTheGame(players, this.leftPlayer[0], default(global::haxe.lang.Null<bool>)).then<object>(((DurakFacade_PlayerDisconnectedAsync_476__Fun) (new DurakFacade_PlayerDisconnectedAsync_476__Fun(this.deferred)) ));
				}
				else
				{
					this.deferred.resolve(true);
				}
				
			}
			else
			{
				// A plain disconnect marks the player Disconnected. The 490, 492, 494 and 503
				// steps then move the hand to Trash and settle the round.
				this._gthis.SetPlayerStateAsync(this.leftPlayer[0], model.StateType.Disconnected, default(global::haxe.lang.Null<bool>)).then<object>(((DurakFacade_PlayerDisconnectedAsync_490__Fun) (new DurakFacade_PlayerDisconnectedAsync_490__Fun(this.leftPlayer, this.deferred, this._gthis)) ));
			}
			
			return null;
		}
		
		
		public string playerId;
		
		/// <summary>
		/// One-element array shared with the steps that follow; slot 0 holds the matched player.
		/// </summary>
		public Player[] leftPlayer;
		
		public bool isLeave;
		
		public Deferred<bool> deferred;
		
		public DurakFacade _gthis;
	}


	/// <summary>
	/// Decides whether currentPlayer's timeout should start, using the table zone and the role
	/// flags captured by the caller.
	/// </summary>
	public class DurakFacade_NeedToStartPlayerTimeoutAsync_571__Fun : Function
	{
		public DurakFacade_NeedToStartPlayerTimeoutAsync_571__Fun(bool isPlayerDefends, bool isPlayerAttacks, Deferred<bool> deferred, Player defender, Player currentPlayer) : base(1, 0)
		{
			this.isPlayerDefends = isPlayerDefends;
			this.isPlayerAttacks = isPlayerAttacks;
			this.deferred = deferred;
			this.defender = defender;
			this.currentPlayer = currentPlayer;
		}
		
		
		public  override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
		{
			Zone tableZone = __fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((Zone) ((object) (__fn_float1)) ) : ((Zone) (__fn_dyn1) );
			if (this.isPlayerAttacks)
			{
				bool result = true;
				// A table with one empty subzone, when the current player is an Attacker, means an
				// attack can open, so the answer is true at once.
				if ((tableZone.Subzones.Count == 1 && tableZone.Subzones.Get(0).Elements.Count == 0 && currentPlayer.Roles.Contains(RoleType.Attacker)))
				{
					this.deferred.resolve(true);
					return true;
				}
				
				Zone subZone;
				ListIterator<Zone> subZoneIterator = (tableZone.Subzones).iterator();
				while (subZoneIterator.hasNext())
				{
					subZone = subZoneIterator.next();
					// Once result turns false it stays false, so the answer is true only if no
					// subzone holds exactly one element. Example: counts [2, 2] give true, [2, 1]
					// give false.
					if (result)
					{
						result = ( (subZone.Elements.Count != 1) );
					}
					else
					{
						result = false;
					}
					
				}
				
				// A defender in TakeAll state forces true, whatever the subzones hold.
				if (( this.defender != null ) && global::System.String.Equals(((string) (this.defender.State) ), model.StateType.TakeAll))
				{
					result = true;
				}
				
				this.deferred.resolve(result);
			}
			else if (this.isPlayerDefends)
			{
				bool result1 = false;
				Zone subZone1;
				ListIterator<Zone> subZoneIterator1 = (tableZone.Subzones).iterator();
				while (subZoneIterator1.hasNext())
				{
					subZone1 = subZoneIterator1.next();
					// result1 becomes true once any subzone holds exactly one element, and stays
					// true. Example: counts [2, 1] give true, [2, 2] give false.
					if ( ! (result1) )
					{
						result1 = ( (subZone1.Elements.Count == 1) );
					}
					else
					{
						result1 = true;
					}
					
				}
				
				this.deferred.resolve(result1);
			}
			else
			{
				// A player who neither attacks nor defends never gets a timeout.
				this.deferred.resolve(false);
			}
			
			// The answer travels through the Deferred; the returned value is true on every branch.
			return true;
		}
		
		
		public bool isPlayerDefends;
		
		public bool isPlayerAttacks;
		
		public Deferred<bool> deferred;
		
		public Player defender;
		
		public Player currentPlayer;
	}
}
