/*
 * Ends a round of Durak and prepares the next one through chained promises. EndRoundAsync clears
 * per-round player flags and actions, then moves the table cards according to the reason: to the
 * hand of the player taking them, to the Trash zone, or nowhere for a transfer. The next round is
 * then set up by rotating roles, and outside a transfer by also starting a round and topping up
 * hands. Finally player states are reset, the model state is set to GetAction and EndRoundAsync's
 * deferred is resolved.
 */
using System;
using logic;
using model;

namespace gameLogic.durak
{
    public sealed class EndRoundHelper
    {
        public DurakFacade _main;
        public Model _model;

        public EndRoundHelper(DurakFacade main, Model model)
        {
            _main = main;
            _model = model;
        }

        /// <summary>
        /// Returns null rather than a promise when _main is already cleared or no reason is given,
        /// so callers must check the result before chaining.
        /// </summary>
        public Promise<bool> EndRoundAsync(string reason)
        {
            if (_main == null)
                return null;

            if (reason == null)
            {
                logic.Logger.WriteLine("No end round reason!");
                return null;
            }

            logic.Logger.WriteLine("_main.IsAttackerPassed = false");

            _main.IsAttackerPassed = false;

            var deferred = new Deferred<bool>();

            _main.GetZoneAsync("Table").then<object>(tableZone =>
            {
                _model.GetAllPlayersAsync(_main.GameId).then<object>(players =>
                {
                    var promises = new List<Promise<bool>>();
                    // Every player, ended or not, gets IsEndedInCurrentRound reset and an empty
                    // action list; the table cards are moved only after all of these promises
                    // resolve.
                    for (var iterator = players.iterator(); iterator.hasNext();)
                    {
                        var player = iterator.next();
                        player.IsEndedInCurrentRound = false;
                        promises.Add(_main.CompleteActionsSetupForPlayerAsync(player, new List<ActionDescription>()));
                    }

                    Promise<object>.all<bool>(promises).then<object>(results =>
                    {
                        var isDefenderTakesAll = false;

                        if (reason == RoundEndedReason.DefenderTakesAll)
                        {
                            isDefenderTakesAll = true;

                            // Only the first player found in TakeAll state receives the table
                            // cards, including cards in subzones; the loop stops after scheduling
                            // that move.
                            for (var iterator = players.iterator(); iterator.hasNext();)
                            {
                                var player = iterator.next();
                                if (player.State == StateType.TakeAll)
                                {
                                    _model.GetZoneByNameAsync(player.Zones.Get("Hand"), _main.GameId).then<object>(handZone =>
                                    {
                                        _model.MoveAllElementsFromZoneAndSubzonesAsync(tableZone, handZone, "Game", _main.GameId).then<object>(moved =>
                                        {
                                            // The move result, table zone, players, flag and outer
                                            // deferred go to
                                            // EndRoundHelper_SetupTableForNewRound_136__Fun; the
                                            // Trash path makes the same call.
                                            new EndRoundHelper_SetupTableForNewRound_136__Fun(tableZone, players, isDefenderTakesAll, deferred, this).__hx_invoke1_o(0, moved);
                                            return null;
                                        });
                                        return null;
                                    });
                                    break;
                                }
                            }
                        }
                        else if (reason == RoundEndedReason.DefenderBeatOffAllCards)
                        {
                            // Beaten-off cards leave the table for the Trash zone, and
                            // isDefenderTakesAll stays false so role rotation treats the round as
                            // a normal defence.
                            _main.GetZoneAsync("Trash").then<object>(trashZone =>
                            {
                                _model.MoveAllElementsFromZoneAndSubzonesAsync(tableZone, trashZone, "Game", _main.GameId)
                                      .then<bool>(moved =>
                                      {
                                          new EndRoundHelper_SetupTableForNewRound_136__Fun(tableZone, players, isDefenderTakesAll, deferred, this).__hx_invoke1_o(0, moved);
                                          return moved;
                                      });
                                return null;
                            });
                        }
                        else if (reason == RoundEndedReason.DefenderTransferCards)
                        {
                            SetupTableForNewRound(players, reason, tableZone, isDefenderTakesAll, deferred);
                        }
                        else
                        {
                            // An unknown reason is only logged; nothing on this path resolves the
                            // deferred, so the returned promise stays pending.
                            logic.Logger.WriteLine("Error! Unknown end round reason: " + reason);
                        }
                        return null;
                    });
                    return null;
                });
                return null;
            });

            // Clears _main after the round completes; any later EndRoundAsync call on this
            // instance then returns null at the first check.
            return deferred.promise().then<bool>(result =>
            {
                _main = null;
                return result;
            });
        }

        /// <summary>
        /// The transfer path skips StartRoundAsync and hand refill and passes
        /// isDefenderTransferCard true to rotation; the other path refills hands before rotating.
        /// States are reset after rotation because ResetPlayersStateAsync picks each state from the
        /// player's roles.
        /// </summary>
        public void SetupTableForNewRound(List<Player> players, string reason, Zone tableZone, bool isDefenderTakesAll, Deferred<bool> deferred)
        {
            if (reason == RoundEndedReason.DefenderTransferCards)
            {
                RotatePlayersRolesAsync(isDefenderTakesAll, true, players)
                    .then<object>(rotated =>
                    {
                        ResetPlayersStateAsync(players).then<object>(reset =>
                        {
                            _model.State = GameState.GetAction;
                            deferred.resolve(true);
                            return null;
                        });
                        return null;
                    });
            }
            else
            {
                _main.StartRoundAsync()
                    .then<object>(started =>
                    {
                        FillPlayersHandsAsync(players).then<object>(filled =>
                        {
                            RotatePlayersRolesAsync(isDefenderTakesAll, false, players)
                                .then<object>(rotated =>
                                {
                                    ResetPlayersStateAsync(players).then<object>(reset =>
                                    {
                                        _model.State = GameState.GetAction;
                                        deferred.resolve(true);
                                        return null;
                                    });
                                    return null;
                                });
                            return null;
                        });
                        return null;
                    });
            }
        }

        /// <summary>
        /// Builds the whole role map first, then writes every player's role in parallel. Non-ended
        /// players start as Pending and are counted in length; ended ones become Spectator. Only
        /// the attacker and defender entries are then overwritten, chosen through
        /// GetFirstNextPlayerInGame starting from the current defender.
        /// </summary>
        public Promise<bool> RotatePlayersRolesAsync(bool isDefenderTakesAll, bool isDefenderTransferCard, List<Player> players)
        {
            var deferred = new Deferred<bool>();

            var defender = _model.GetPlayerByRole(players, RoleType.Defender, _main.GameId);
            var length = 0;
            var pending = new Dictionary<string, string>();
            for (var iterator = players.iterator(); iterator.hasNext();)
            {
                var player = iterator.next();
                if (!player.IsEnded)
                {
                    ++length;
                    pending.Set(player.Id, RoleType.Pending);
                }
                else
                    pending.Set(player.Id, RoleType.Spectator);
            }
            var newAttacker = defender;

            // With two active players and the defender taking all, the defender keeps defending
            // and the next player attacks again; for players A and B with B defending, A attacks B
            // once more.
            if (isDefenderTakesAll && length == 2)
            {
                pending.Set(defender.Id, RoleType.Defender);
                newAttacker = _main.GetFirstNextPlayerInGame(defender, players);

                if (newAttacker != null)
                    pending.Set(newAttacker.Id, RoleType.Attacker);
            }
            else if (isDefenderTransferCard && defender.IsEnded)
            {
                // A defender who ended by transferring is replaced: the next player defends, and
                // with more than two players the attacker is the player whose next is that new
                // defender.
                newAttacker = _main.GetFirstNextPlayerInGame(defender, players);
                pending.Set(newAttacker.Id, RoleType.Defender);

                if (players.Count != 2)
                {
                    var prevAttacker = newAttacker;
                    var currPlayer = newAttacker;
                    var i = 0;
                    var pLenght = players.Count;
                    // Walks forward at most players.Count steps until it returns to the new
                    // defender, keeping the last player seen. With A, B, C in order and B
                    // defending: C, then A, then B is reached, so A attacks.
                    while (i < pLenght)
                    {
                        ++i;
                        currPlayer = _main.GetFirstNextPlayerInGame(currPlayer, players);
                        if (currPlayer == newAttacker)
                        {
                            newAttacker = prevAttacker;
                            pending.Set(newAttacker.Id, RoleType.Attacker);
                            break;
                        }
                        prevAttacker = currPlayer;
                    }
                }
            }
            else if (isDefenderTakesAll || defender.IsEnded)
            {
                // Here the defender loses the turn: the player after the defender attacks and the
                // one after that defends; with A, B, C, D in order and B defending, C attacks D.
                newAttacker = _main.GetFirstNextPlayerInGame(defender, players);
                pending.Set(newAttacker.Id, RoleType.Attacker);
                newAttacker = _main.GetFirstNextPlayerInGame(newAttacker, players);
                pending.Set(newAttacker.Id, RoleType.Defender);
            }
            else
            {
                // Normal rotation: the defender becomes the attacker and the next player defends.
                // A transfer by a defender still in play also lands here, since isDefenderTakesAll
                // is false on that path.
                pending.Set(defender.Id, RoleType.Attacker);
                newAttacker = _main.GetFirstNextPlayerInGame(defender, players);

                if (newAttacker != null)
                    pending.Set(newAttacker.Id, RoleType.Defender);
            }

            var promises = new List<Promise<bool>>();
            for (var iterator = players.iterator(); iterator.hasNext();)
            {
                var player = iterator.next();
                promises.Add(_model.SetPlayerRoleAsync(player, pending.Get(player.Id), _main.GameId));
            }

            Promise<object>.all<bool>(promises).then<object>(results =>
            {
                deferred.resolve(true);
                return null;
            });

            return deferred.promise();
        }

        /// <summary>
        /// Non-ended players holding Attacker, Defender or ThrowUp become InGame and all other
        /// non-ended players Pass; ended players are left unchanged. Resolves true once all writes
        /// finish.
        /// </summary>
        public Promise<bool> ResetPlayersStateAsync(List<Player> players)
        {
            var deferred = new Deferred<bool>();

            var promises = new List<Promise<bool>>();
            for (var iterator = players.iterator(); iterator.hasNext();)
            {
                var player = iterator.next();
                if (!player.IsEnded)
                {
                    if (player.Roles.Contains(RoleType.Attacker) || player.Roles.Contains(RoleType.Defender) || player.Roles.Contains(RoleType.ThrowUp))
                        promises.Add(_model.SetPlayerStateAsync(player, StateType.InGame, _main.GameId));
                    else
                        promises.Add(_model.SetPlayerStateAsync(player, StateType.Pass, _main.GameId));
                }
            }

            Promise<object>.all<bool>(promises).then<object>(results =>
            {
                deferred.resolve(true);
                return null;
            });

            return deferred.promise();
        }

        /// <summary>
        /// Fetches the Trump zone, then the Deck zone, and starts the per-player refill at index 0;
        /// the returned promise resolves when the last player is done.
        /// </summary>
        public Promise<bool> FillPlayersHandsAsync(List<Player> players)
        {
            var deferred = new Deferred<bool>();

            _model.GetZoneByNameAsync("Trump", _main.GameId).then<object>(trumpZone =>
            {
                _model.GetZoneByNameAsync(DurakZoneName.Deck, _main.GameId).then<object>(deckZone =>
                {
                    var playerIndex = 0;
                    MoveCardsToPlayerHand(deferred, players, playerIndex, deckZone, trumpZone);
                    return null;
                });
                return null;
            });

            return deferred.promise();
        }

        /// <summary>
        /// Refills hands one player at a time by recursion: the next index is processed only after
        /// the current player's playerIterationDeferred resolves, so earlier players in the list
        /// draw first. Null and ended players are skipped straight away, and an index past the end
        /// resolves the outer deferred.
        /// </summary>
        public void MoveCardsToPlayerHand(Deferred<bool> deferred, List<Player> players, int playerIndex, Zone deckZone, Zone trumpZone)
        {
            if (playerIndex >= players.Count)
            {
                deferred.resolve(true);
                return;
            }

            var playerIterationDeferred = new Deferred<bool>();
            var player = players.Get(playerIndex);

            if (player == null)
            {
                MoveCardsToPlayerHand(deferred, players, ++playerIndex, deckZone, trumpZone);
                return;
            }

            if (player.IsEnded)
            {
                MoveCardsToPlayerHand(deferred, players, ++playerIndex, deckZone, trumpZone);
                return;
            }

            _model.GetZoneByNameAsync(player.Zones.Get("Hand"), _main.GameId).then<object>(handZone =>
            {
                Promise<object>.resolve<List<Element>>(handZone.Elements).then<object>(cardElements =>
                {
                    // Cards needed to reach PlayerCardsCount; with 6 required and 2 in hand this
                    // is 4.
                    var emptySpaces = _main.PlayerCardsCount - cardElements.Count;

                    if (emptySpaces == 0)
                    {
                        playerIterationDeferred.resolve(true);
                        return null;
                    }

                    // Takes what the deck can give; with 4 needed and 3 in the deck, 3 come from
                    // the deck and 1 remains to be taken from the trump zone.
                    var fromDeck = (int)Math.Min(emptySpaces, deckZone.Elements.Count);

                    _model.MoveElementsCountFromZoneAsync(deckZone, fromDeck, handZone, "Game", _main.GameId).then<object>(movedFromDeck =>
                    {
                        emptySpaces -= fromDeck;

                        if (emptySpaces == 0)
                        {
                            playerIterationDeferred.resolve(true);
                            return null;
                        }

                        // Reads Elements.Count from the zone object fetched at the start, so the
                        // count does not include earlier moves in this fill.
                        var fromTrump = (int)Math.Min(emptySpaces, trumpZone.Elements.Count);

                        _model.MoveElementsCountFromZoneAsync(trumpZone, fromTrump, handZone, "Game", _main.GameId).then<object>(movedFromTrump =>
                        {
                            // After the trump move the hand zone is fetched again and passed, with
                            // the player and playerIterationDeferred, to
                            // EndRoundHelper_MoveCardsToPlayerHand_377__Fun; this is the only step
                            // on this path that receives that deferred.
                            _main.GetZoneAsync(player.Zones.Get("Hand")).then<object>(new EndRoundHelper_MoveCardsToPlayerHand_377__Fun(player, playerIterationDeferred, this));
                            return null;
                        });
                        return null;
                    });
                    return null;
                });
                return null;
            });

            // Registered synchronously, before any of the hand work completes, so it fires
            // whichever branch resolves playerIterationDeferred.
            playerIterationDeferred.promise().then<object>(done =>
            {
                MoveCardsToPlayerHand(deferred, players, ++playerIndex, deckZone, trumpZone);
                return null;
            });
        }
    }
}
