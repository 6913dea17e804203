/*
 * Prepares a durak table: deals cards from the Deck zone into each player's Hand zone, picks the
 * trump suit and stores it as "Trump" game data, and assigns attacker, defender and pending roles.
 * Each step is asynchronous and signals completion by resolving the Deferred it is given, so
 * callers chain the steps through those promises. FindPlayerWithTheLessTrumpAsync reads the
 * "Trump" value that SetupTrumpAsync stores, so trump setup has to finish first.
 * SetupPlayersRolesWithFoolAsync passes the player that search returns to SetupPlayersRolesAsync
 * as attacker. Dealing and the search both visit players one at a time, and each zone request is
 * issued from the previous request's callback.
 */
using System;
using logic;
using logic.sm;
using model;
using model.sm;
using mpsdk;
using View;

namespace gameLogic.durak
{
	public partial class SetupTableHelper
	{
		Main _main;
		Model _model;
		SmLogic _smLogic;
		public SetupTableHelper(Main main, Model model, SmLogic smLogic)
		{
			_main = main;
			_model = model;
			_smLogic = smLogic;
		}

		/// <summary>
		/// Deals using the count list from metadata. Entry k is the number of cards the k-th dealt
		/// player receives, and players are taken in list order. For example, with [6,6,6] and
		/// players P0, P1, P2, each player gets six cards. Resolves true once the list is used up,
		/// or false at once when there are no players.
		/// </summary>
		private void DealCardsWithoutRolesAsync(Deferred<bool> deferred)
		{
			GetCardsPerPlayerFromMetadataAsync().then((a) =>
			{
				this._main.GetZoneAsync("Deck").then((deckZone) =>
				{
					_canToss.Clear();
					// Empties and saves the toss zone. This chain is not waited on, so dealing
					// proceeds without waiting for the save.
					_model.GetZoneByNameAsync(_constTossZone, _main.GameId).then(o10 =>
					{
						Zone tossZone = (Zone)o10;
						tossZone.Elements.Clear();
						_model.UpdateZoneAsync(tossZone, _main.GameId);
						return true;
					});

					var players = _main.GetAllPlayers();
					Func<ListIterator<Player>, ListIterator<Player>> dealCards = (i) =>
					{
						Action<ListIterator<Player>, Player, int, Action> findPlayerAsync = null;
						findPlayerAsync = (ii, player, countCards, result) =>
						{
							// countCards is the index into the count list, so an empty list
							// reaches this branch on the first call and resolves straight away.
							if (countCards >= a.Count)
							{
								result();
								return;
							}
							var cardsCount = a[countCards];
							var elements = new List<Element>();
							for (var e = 1; e <= cardsCount; e++)
							{
								Element card;
								try
								{
									// A failure to take a card is logged with the current deck
									// size and stack trace, then rethrown as a new exception that
									// carries only the message.
									card = deckZone.Elements.Remove();
								}
								catch (Exception err)
								{
									Logger.WriteLine(err.Message + "##" + deckZone.Elements.Count + "##" + err.StackTrace);
									throw new Exception(err.Message);
								}
								elements.Add(card);
							}
							countCards++;
							this._model.AddElements2ZoneAsync(elements, player.Zones.Get("Hand"), _main.GameId).then(o2 =>
							{
								// The next deal starts only after this hand update resolves, so
								// deals run one after another. Once the iterator is exhausted, the
								// first player in the list is used.
								findPlayerAsync(ii, ii.hasNext() ? ii.next() : players.Get(0), countCards, result);
								return o2;
							});
						};
						// If the first player's turn state is Complete, dealing begins with the
						// player after them, and they are dealt last.
						if (players.Count > 0 && players.Get(0).Status == MatchTurnState.Complete)
						{
							var nextPlayer = _main.GetNextPlayer(players.Get(0), players);
							// The loop has no body; its condition moves the shared iterator past
							// nextPlayer, so later hasNext/next calls continue with the player
							// after them.
							while (i.hasNext() && i.next().Id != nextPlayer.Id)
							{
							}
							findPlayerAsync(i, nextPlayer, 0, () =>
							{
								deferred.resolve(true);
							});
						}
						else
						{
							findPlayerAsync(i, i.next(), 0, () =>
							{
								deferred.resolve(true);
							});

						}
						return i;
					};
					var playersIterator = players.iterator();
					if (players.Count > 0)
					{
						dealCards(playersIterator);
					}
					else
					{
						deferred.resolve(false);
					}
					return true;
				});
				return true;
			});
		}

		/// <summary>
		/// Stores the trump suit as "Trump" game data, then resolves true. If the deck still has
		/// cards, the card at index 0 moves to the Trump zone and that zone's first element
		/// supplies the Suit. If the deck is empty, the Suit of the last card in the last player's
		/// hand is used.
		/// </summary>
		private void SetupTrumpAsync(Deferred<bool> deferred)
		{
			var players = this._main.GetAllPlayers();
			_model.GetZoneByNameAsync("Deck", _main.GameId).then((deckZone) =>
			{
				if (deckZone.Elements.Count == 0)
				{
					Player player = players.Get(players.Count - 1);
					this._model.GetZoneByNameAsync(player.Zones.Get("Hand"), _main.GameId).then((a)=>
					{
						Element trump = a.Elements.Get(a.Elements.Count - 1);
						string cardValue = trump.Parameters.Get( "Suit");

						_model.AddGameData( "Trump", cardValue,  _main.GameId);

						deferred.resolve(true);
						return true;
					});
				}
				else
				{
					this._main.GetZoneAsync( "Trump").then((trumpZone) =>
					{
						this._model.MoveElementByIndexAsync(deckZone, trumpZone, "up", 0, "Game", _main.GameId).then( (a) =>
						{
							string cardValue = trumpZone.Elements.Get(0).Parameters.Get("Suit");
							_model.AddGameData("Trump", cardValue, _main.GameId);

							deferred.resolve(true);
							return true;
						});
						return true;
					});
				}
				return true;
			});

		}

		/// <summary>
		/// Gives attackPlayer the Attacker role and InGame state, and gives the player
		/// GetNextPlayer returns after them Defender, InGame and a fresh TimeLeft. All other
		/// players get Pending and Pass. Resolves true after every role and state update completes.
		/// Example: with P0, P1, P2 and P0 attacking, P1 defends and P2 waits.
		/// </summary>
		private void SetupPlayersRolesAsync(Deferred<bool> deferred, Player attackPlayer)
		{
			var players = this._main.GetAllPlayers();

			var promises = new List<Promise<bool>>();
			var clearIterator = players.iterator();
			while (clearIterator.hasNext())
			{
				var player = clearIterator.next();
				player.Roles.Clear();
			}

			string state2Return = StateType.InGame;
			string role2Return = RoleType.Attacker;
			var states = new Dictionary<string, string>();
			var roles = new Dictionary<string, string>();
			var rolesIterator = players.iterator();
			while (rolesIterator.hasNext())
			{
				var player = rolesIterator.next();
				if (player.Id == attackPlayer.Id)
				{
					states.Set(player.Id, state2Return);
					roles.Set(player.Id, role2Return);
				}
				else
				{
					states.Set(player.Id, StateType.Pass);
					roles.Set(player.Id, RoleType.Pending);
				}
			}
			// No promise has been added to the list at this point.
			Promise<object>.all(promises).then((a) =>
			{

				var nextPlayer = _main.GetNextPlayer(attackPlayer, players);
				nextPlayer.TimeLeft = _model.PlayerTurnTimeout;
				// Set overwrites the Pending and Pass entries the loop wrote for this player, so
				// this assignment must come after that loop.
				roles.Set(nextPlayer.Id, RoleType.Defender);
				states.Set(nextPlayer.Id, StateType.InGame);
				// The list is reused for the updates below, two promises per player (role, then
				// state).
				promises.Clear();
				var setIterator = players.iterator();
				while (setIterator.hasNext())
				{
					var player = setIterator.next();
					var pro = this._model.SetPlayerRoleAsync(player, roles.Get(player.Id), _main.GameId);
					promises.Add(pro);
					var pro1 = _main.SetPlayerStateAsync(player, states.Get(player.Id));
					promises.Add(pro1);
				}

				Promise<object>.all(promises).then((b) =>
				{
					var logIterator = players.iterator();
					while (logIterator.hasNext())
					{
						var player = logIterator.next();
						Logger.WriteLine(player.Name + " is " + player.Roles.Get(0));
					}

					deferred.resolve(true);
					return null;
				});
				return null;
			});


		}

		/// <summary>
		/// Resolves with the owner of the best trump-suit card found across all hands, checking
		/// hands in list order. If no hand holds a trump, a random player is returned.
		/// </summary>
		private void FindPlayerWithTheLessTrumpAsync(Deferred<Player> deferred)
		{
			// The trump suit is read from the game data, which SetupTrumpAsync writes whether
			// the trump came from the deck or from a hand.
			_model.GetGameDataAsync("Trump", _main.GameId).then((trumpSuit) =>
			{
				// Single-slot arrays hold the best card so far and its owner across the chained
				// callbacks.
				var foundPlayer = new Player[]{ null };
				var lowestCard = new Element[] { null };
				var players  = this._main.GetAllPlayers();

				int currentPlayer = 0;

				// The callback is kept in the _getZoneCallback field so it can register itself for
				// the next player's hand. currentPlayer indexes the hand being checked.
				_getZoneCallback = (a) =>
				{
					var playerHandZone = (Zone)a;
					var listIterator = playerHandZone.Elements.iterator();
					while (listIterator.hasNext())
					{
						var element = listIterator.next();
						if (string.Equals((string)element.Parameters.Get("Suit"), trumpSuit))
						{
							// A card replaces the current best only when CompareCardsByValue(best,
							// card) returns -1, so on a tie the card seen first and its owner are
							// kept.
							if (lowestCard[0] == null || this._main.CompareCardsByValue(lowestCard[0], element) == -1)
							{
								lowestCard[0] = element;
								var player = players.Get(currentPlayer);
								foundPlayer[0] = player;
							}
						}
					}

					currentPlayer++;
					if (currentPlayer >= players.Count)
					{
						if (foundPlayer[0] == null)
						{
							// Reached only when no hand contained a trump-suit card.
							var randIndex = logic.Random.Next(0, players.Count - 1);
							var randPlayer = players.Get(randIndex);
							foundPlayer[0] = randPlayer;
						}
						deferred.resolve(foundPlayer[0]);
					}
					else
					{
						this._model.GetZoneByNameAsync(players.Get(currentPlayer).Zones.Get("Hand"),
							_main.GameId).then(_getZoneCallback);
					}
					return true;
				};
				this._model.GetZoneByNameAsync(players.Get(currentPlayer).Zones.Get("Hand"),
					_main.GameId).then(_getZoneCallback);
				return true;
			});
		}

		/// <summary>
		/// The player found by FindPlayerWithTheLessTrumpAsync becomes the attacker passed to
		/// SetupPlayersRolesAsync, and deferred resolves true once that role setup resolves.
		/// </summary>
		private void SetupPlayersRolesWithFoolAsync(Deferred<bool> deferred)
		{
			var attackDeferred = new Deferred<Player>();
			var rolesDeferred = new Deferred<bool>();
			var promises = new List<Promise<bool>>();
			promises.Add(rolesDeferred.promise());
			attackDeferred.promise().then((a) =>
			{
				SetupPlayersRolesAsync(rolesDeferred, a);
				return null;
			});
			FindPlayerWithTheLessTrumpAsync(attackDeferred);
			Promise<object>.all(promises).then((a) =>
			{
				deferred.resolve(true);
				return true;
			});
		}
	}
}
