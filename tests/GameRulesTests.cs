/*
 * Runs the Durak rules model through its controller with scripted bots, one Table per test,
 * stepping the engine frame by frame so the model's timed card moves finish through the
 * Dispatcher. A Table registers callbacks on the model that record each seat's action list, the
 * round ends, the returned cards and the game's end. A test calls Start, then RunUntil with a
 * strategy, which sends at most one move per frame from the recorded lists. The constructor resets
 * the engine and creates the Dispatcher and ClientOnlySaver objects before any table exists, and
 * Dispose resets the engine again so the next test starts clean.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Assets.GameMode;
using Assets.Multiplayer.Rooms;
using Assets.Scripts;
using gameLogic.durak;
using gameLogic.eventArgs;
using model;
using UnityEngine;
using Xunit;
using Zentenex.Helper;
using EventArgs = logic.EventArgs;

namespace Durak.Tests
{
    /// <summary>
    /// The Durak rules (model.Model, gameLogic.durak.DurakFacade) driven through controller.Controller,
    /// the way the single-player table drives them: the bots answer the action lists that the model
    /// hands out, the table side reports the end of each round, and the card moves run on the model's
    /// timer through the Dispatcher in the engine's frames.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class GameRulesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a freshly reset engine
        /// with its own Dispatcher and saver objects.
        /// </summary>
        public GameRulesTests()
        {
            Engine.Reset();
            new GameObject("Dispatcher").AddComponent<Dispatcher>();
            // The model asks the saved client settings whether a hand-made deal is switched on.
            new GameObject("ClientOnlySaver").AddComponent<ClientOnlySaver>();
            // A few frames let the new components start before a Table queues any work on the
            // Dispatcher.
            Engine.RunFrames(3);
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void BotsPlayAWholeGameUntilTheFoolIsLeft()
        {
            var table = new Table(3);
            table.Start();

            // Both flags are needed: SetupSnapshot is set by the TableSetupFinished callback, and
            // Started only once the start promise resolves.
            table.RunUntil(() => table.SetupSnapshot != null && table.Started, table.Bots, "the first deal");
            Dictionary<string, int> dealt = table.SetupSnapshot;
            foreach (Player player in table.Players)
            {
                // The snapshot is keyed by zone name, so each seat's hand is looked up under the
                // name of its own hand zone.
                Assert.Equal(6, dealt[player.Zones.Get("Hand")]);
            }
            Assert.Equal(1, dealt["Trump"]);
            // With three seats, 36 - 18 - 1 leaves 17 cards in the deck.
            Assert.Equal(36 - 3 * 6 - 1, dealt["Deck"]);
            string trump = table.Model._dataAccessLayer.GetGameData("Trump");
            Assert.Contains(trump, new[] { "Hearts", "Spades", "Diamonds", "Clubs" });
            Assert.Equal(trump, table.Zone("Trump").Elements.Get(0).Parameters.Get("Suit"));
            // The first attacker holds the lowest trump dealt, and the next seat defends.
            Player attacker = table.Players.Single(p => p.Roles.Contains(RoleType.Attacker));
            Player defender = table.Players.Single(p => p.Roles.Contains(RoleType.Defender));
            // NextSeat wraps around, so when the last seat attacks, seat 0 defends.
            Assert.Equal(table.NextSeat(attacker), defender);
            Player lowestTrump = table.Players
                .SelectMany(p => table.Hand(p).Elements.Where(c => c.Parameters.Get("Suit") == trump).Select(c => new { Player = p, Value = table.Value(c) }))
                .OrderBy(c => c.Value).Select(c => c.Player).FirstOrDefault();
            // If every trump is still in the deck or under the trump card, no hand holds one,
            // lowestTrump is null, and the check is skipped.
            if (lowestTrump != null)
                Assert.Equal(lowestTrump, attacker);

            // Bots makes the first defender take once, so a DefenderTakesAll round end is sure to
            // be recorded.
            table.RunUntil(() => table.Ended != null, table.Bots, "the end of the game");

            Assert.Equal(GameState.End, table.Model.State);
            Assert.True(table.Attacks > 0, "no card was led");
            Assert.True(table.Defences > 0, "no card was beaten");
            Assert.True(table.ThrowIns > 0, "no card was thrown in");
            Assert.Contains(RoundEndedReason.DefenderTakesAll, table.RoundEnds);
            Assert.Contains(RoundEndedReason.DefenderBeatOffAllCards, table.RoundEnds);
            Assert.True(table.Model.GetCurrentRound() > 2, "the game ended in round " + table.Model.GetCurrentRound());

            // Every card is still in play somewhere, the deck and the trump are drawn.
            Assert.Equal(36, table.CardsInPlay());
            Assert.Equal(0, table.Zone("Deck").Elements.Count);
            Assert.Equal(0, table.Zone("Trump").Elements.Count);

            // The model reports each seat's place; the fool comes last and is the only one with cards.
            Assert.Equal(new[] { 1, 2, 3 }, table.Finished.Select(f => f.Position).OrderBy(p => p));
            Assert.Equal(table.Players.Select(p => p.Id).OrderBy(id => id), table.Finished.Select(f => f.Id).OrderBy(id => id));
            Assert.All(table.Players, p => Assert.Equal(StateType.Ended, p.State));
            // In a Deuce nobody keeps a card; otherwise the fool is the seat with the last place,
            // and the end reason is its name followed by " lost".
            if (table.EndReason == "Deuce")
            {
                Assert.All(table.Players, p => Assert.Equal(0, table.Hand(p).Elements.Count));
            }
            else
            {
                FinishedPlayerInfo fool = table.Finished.OrderBy(f => f.Position).Last();
                Assert.Equal(fool.Name + " lost", table.EndReason);
                foreach (Player player in table.Players)
                {
                    if (player.Id == fool.Id)
                        Assert.NotEqual(0, table.Hand(player).Elements.Count);
                    else
                        Assert.Equal(0, table.Hand(player).Elements.Count);
                }
            }
        }

        [Fact]
        public void ACardThatDoesNotBeatTheAttackIsRefused()
        {
            var table = new Table(2);
            table.Start();

            // The defender takes until it faces a single attack card with both a card that beats it
            // and one that does not in its hand.
            Element attack = null, weak = null, strong = null;
            Player defender = null;
            // The defender always takes, so its hand keeps growing until it faces exactly one
            // unbeaten attack card and holds both a card that beats it and one that does not.
            table.RunUntil(() =>
            {
                if (!table.Started || table.Ended != null)
                    return false;
                defender = table.Players.FirstOrDefault(p => p.Roles.Contains(RoleType.Defender));
                // Waiting for an offer means the model is actually asking the defender, so a move
                // sent now is answered.
                if (defender == null || table.Offers.GetValueOrDefault(defender.Id) == null)
                    return false;
                List<Element> open = table.UnbeatenCards();
                if (open.Count != 1)
                    return false;
                attack = open[0];
                List<Element> hand = table.Hand(defender).Elements.ToList();
                weak = hand.FirstOrDefault(c => !table.Beats(c, attack));
                strong = hand.FirstOrDefault(c => table.Beats(c, attack));
                return weak != null && strong != null;
            }, table.AttackersAndATakingDefender, "an attack with a weak and a strong card in the defender's hand");

            Zone subzone = table.SubzoneOf(attack);
            string handName = defender.Zones.Get("Hand");
            int handCount = table.Hand(defender).Elements.Count;
            int round = table.Model.GetCurrentRound();

            // The weak card is sent onto the attack's own subzone directly, so it is not picked
            // from the offer, which leaves that card out.
            table.Submit(ActionDescription.InstanceWithElement("MoveCard", weak, handName, subzone.Name, defender.Id, round));
            // Submit clears Offers, so a new list for the defender shows the model has answered;
            // the empty strategy keeps any other seat from moving meanwhile.
            table.RunUntil(() => (table.Returned.Count > 0 || !table.Hand(defender).Elements.Contains(weak)) && table.Offers.GetValueOrDefault(defender.Id) != null, t => { }, "the answer to the weak card");

            Assert.True(table.Hand(defender).Elements.Contains(weak), weak.ToString() + "was let onto " + attack.ToString());
            // The refusal shows up only as one ElementReturned event; the hand size and the
            // attack's subzone stay as they were.
            ElementMovedEventArgs returned = table.Returned.Single();
            Assert.Same(weak, returned.Element);
            Assert.Equal("InvalidZoneTo", returned.ZoneTo);
            Assert.Contains(weak, table.Hand(defender).Elements);
            Assert.Equal(handCount, table.Hand(defender).Elements.Count);
            Assert.Equal(new[] { attack }, subzone.Elements.ToArray());
            // The defender is asked again, still without the weak card and still free to take.
            logic.List<ActionDescription> offer = table.Offers[defender.Id];
            Assert.DoesNotContain(offer, a => a.ActionType == "MoveCard" && a.ElementToMove == weak);
            Assert.Contains(offer, a => a.ActionType == "TakeAll");

            // A card that does beat it lands on the same place.
            table.Submit(ActionDescription.InstanceWithElement("MoveCard", strong, handName, subzone.Name, defender.Id, round));
            // The cover lands on the same subzone as its second card.
            table.RunUntil(() => subzone.Elements.Count == 2, t => { }, "the cover");
            Assert.Same(strong, subzone.Elements.Get(1));
            Assert.DoesNotContain(strong, table.Hand(defender).Elements);
            // The event list still holds only the weak card's return, so the strong card was not
            // sent back.
            Assert.Single(table.Returned);
        }

        [Fact]
        public void AMoveOfACardThatIsNotInItsZoneSettlesFalse()
        {
            var table = new Table(2);
            table.Start();
            table.RunUntil(() => table.Started, t => { }, "the first deal");

            Zone hand = table.Hand(table.Players.Get(0));
            Element card = hand.Elements.Get(0);
            bool? moved = null;
            // The card sits in a hand, not in the Deck it is said to come from, so the queued move
            // settles false instead of moving it.
            table.Model.MoveElementAsync(table.Zone("Deck"), table.Zone("Trump"), card, "Game", "rules-test").then<bool>(result =>
            {
                moved = result;
                return result;
            });
            table.RunUntil(() => moved != null, t => { }, "the queued move's answer");

            Assert.False(moved.Value);
            Assert.Contains(card, hand.Elements);
        }

        /// <summary>
        /// The single-player table reaches the model through GameLogicSelector's ModelAdapter, whose callbacks its
        /// systems remove again when they stop listening.
        /// </summary>
        [Fact]
        public void ACallbackRemovedThroughTheTablesModelIsNotCalledAgain()
        {
            // The adapter builds its model from the room of PlayerDataStorage; both are internal to the program.
            System.Reflection.Assembly program = typeof(GameLogicSelector).Assembly;
            // CurrentRoom is static, so a null target is passed; the room gives the adapter the
            // kind, deck size, seats and bet it builds its model from.
            program.GetType("Assets.Scripts.PlayerData.PlayerDataStorage").GetProperty("CurrentRoom")
                .SetValue(null, new Room("offline") { GameKind = "Throwing", CardsCount = 36, PlayersExpected = 2, Bet = 100 });
            GameLogicSelector.GameMode = GameModeType.Singleplayer;
            Type adapterType = program.GetType("Assets.GameMode.ModelAdapter");
            Component adapter = new GameObject("ModelAdapter").AddComponent(adapterType);
            adapterType.GetMethod("InitModel").Invoke(adapter, null);
            var model = (Model)adapterType.GetProperty("Model").GetValue(adapter);

            int calls = 0;
            Action<System.EventArgs> count = e => calls++;
            // The callback is added through GameLogicSelector.Model but fired on the adapter's
            // model directly, so a count of 1 shows the two lead to the same callbacks.
            GameLogicSelector.Model.AddCallback("PlayerContinueGame", count, false);
            model.Callback("PlayerContinueGame", new EventArgs());
            // The frames give any callback handed to the Dispatcher its turn to run before calls
            // is read.
            Engine.RunFrames(3);
            Assert.Equal(1, calls);

            GameLogicSelector.Model.RemoveCallback("PlayerContinueGame", count);
            // Firing again after the removal must leave the count at 1.
            model.Callback("PlayerContinueGame", new EventArgs());
            Engine.RunFrames(3);
            Assert.Equal(1, calls);
        }

        /// <summary>
        /// One table: the model, its controller, the seats and what the model reported to them.
        /// </summary>
        private sealed class Table
        {
            public readonly Model Model;
            public readonly controller.Controller Controller;
            public readonly logic.List<Player> Players = new logic.List<Player>();
            /// <summary>The latest action list of each seat, dropped once any move is sent.</summary>
            public readonly Dictionary<string, logic.List<ActionDescription>> Offers = new Dictionary<string, logic.List<ActionDescription>>();
            public readonly List<string> RoundEnds = new List<string>();
            public readonly List<ElementMovedEventArgs> Returned = new List<ElementMovedEventArgs>();
            /// <summary>
            /// Card counts per zone, taken when TableSetupFinished fires; null until then.
            /// </summary>
            public Dictionary<string, int> SetupSnapshot;
            public List<FinishedPlayerInfo> Finished;
            public GameEndedEventArgs Ended;
            public string EndReason;
            public bool Started;
            public int Attacks, Defences, ThrowIns;
            /// <summary>
            /// Set by Send when any TakeAll goes out; Choose reads it so a defender takes only the
            /// first time.
            /// </summary>
            private bool _hasTaken;

            public Table(int seats)
            {
                var parameters = new DurakParameters
                {
                    CardsCount = 36,
                    InitialPlayersCount = seats,
                    GameId = "rules-test",
                    GameName = "durak",
                    GameKind = GameKind.Throwing,
                    BetAmount = 100,
                    PlayerCardsCount = 6,
                    MaxCardsInFirstBeat = 5,
                    MaxCardsOnTable = 6,
                    MaxPlayersCount = 6
                };
                Model = new Model(parameters);
                Controller = new controller.Controller(30, parameters.GameId, Model);
                for (int i = 0; i < seats; i++)
                {
                    // Each seat's id and name are both "Bot" followed by its seat index, which is
                    // also its RoomIndex.
                    Players.Add(new Player("Bot" + i, "Bot" + i) { RoomIndex = i });
                }

                foreach (Player player in Players)
                {
                    string id = player.Id;
                    // The key is the seat's id joined to the model's action-list key; each new
                    // list replaces the seat's old one.
                    On(id + Model.ActionDescriptionCallbackKey, e => Offers[id] = ((PlayerActionsEventArgs)e).Actions);
                }
                On(CallbackType.TableSetupFinished, e => SetupSnapshot = CountCards());
                // The table side: the round's end is reported back and its animations are done at once.
                On(CallbackType.RoundEnded, e =>
                {
                    string reason = ((StringDataEventArgs)e).Data;
                    RoundEnds.Add(reason);
                    // The round's end is handed back to the controller first, then its
                    // preparations are reported done at once, since no animation runs here.
                    Controller.RoundEnded(reason);
                    Controller.EndRoundPreparationsFinished();
                });
                // Action creation is turned back on for the next round, as Start does for the
                // first.
                On(CallbackType.RoundEndingFinished, e => Controller.SetCreateActionsAvailability(true));
                On(CallbackType.ElementReturned, e => Returned.Add((ElementMovedEventArgs)e));
                On(CallbackType.GameEnded, e =>
                {
                    Ended = (GameEndedEventArgs)e;
                    EndReason = Ended.Reason;
                    Finished = Ended.PlayersInfo.ToList();
                });
            }

            /// <summary>
            /// Wraps a plain handler in the model's promise-returning callback form; the promise
            /// resolves at once with the same event, and the flag passed is a haxe nullable bool
            /// holding false.
            /// </summary>
            private void On(string key, Action<EventArgs> handler)
            {
                Model.AddCallback(key, e =>
                {
                    handler(e);
                    return logic.Promise<EventArgs>.resolve(e);
                }, new haxe.lang.Null<bool>(false, true));
            }

            public void Start()
            {
                // Started stays false until the promise resolves, so RunUntil conditions that test
                // it wait for the whole start.
                Controller.StartNewGameAsync(Players, null).then<bool>(started =>
                {
                    Started = started;
                    Controller.SetCreateActionsAvailability(true);
                    return started;
                });
            }

            /// <summary>Runs frames until the condition holds; between frames the bots may answer.</summary>
            public void RunUntil(Func<bool> done, Action<Table> bots, string what)
            {
                var watch = Stopwatch.StartNew();
                while (!done())
                {
                    // A 90-second wall-clock limit; on failure the message carries Describe's dump
                    // of the model, controller and seats.
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(90), "timed out waiting for " + what + "; " + Describe());
                    // One frame at 60 per second moves the model's timer and the Dispatcher, then
                    // the controller works through its queue.
                    Engine.Step(1f / 60f);
                    Controller.Update();
                    // The bots answer only when the controller's completed-action queue is empty
                    // and the condition still fails, so a move is never sent while one is still
                    // queued.
                    if (Controller._completedActions.Count == 0 && !done())
                    {
                        bots(this);
                    }
                    Thread.Sleep(1);
                }
            }

            /// <summary>
            /// Builds the timeout message: model state and round, the controller's queue and flags,
            /// each seat's state, roles, hand size and offer, the table's subzones, and the deck,
            /// trump and trash counts.
            /// </summary>
            private string Describe()
            {
                var text = new System.Text.StringBuilder();
                text.Append("model ").Append(Model.State).Append(", round ").Append(Model.GetCurrentRound());
                text.Append(", controller queue ").Append(Controller._completedActions.Count).Append(" gate ").Append(Controller._canMakeOperationsWithActions)
                    .Append(" create ").Append(Controller._canCreateActions).Append(" endReason ").Append(Controller._roundEndedReason).Append(" canEnd ").Append(Controller._canEndRound)
                    .Append(" checkEnd ").Append(Controller._canCheckGameEnd).Append(" paused ").Append(Controller._isGameEndCheckPaused);
                foreach (Player player in Players)
                {
                    text.Append("; ").Append(player.Id).Append(' ').Append(player.State).Append(' ').Append(string.Join("/", player.Roles))
                        .Append(" hand ").Append(Hand(player).Elements.Count);
                    logic.List<ActionDescription> offer = Offers.GetValueOrDefault(player.Id);
                    text.Append(" offer ").Append(offer == null ? "-" : string.Join(",", offer.Select(a => a.ActionType + ":" + a.ElementToMove.ToString() + ">" + a.ZoneTo)));
                }
                text.Append("; table ").Append(string.Join(" ", Zone("Table").Subzones.Select(z => z.Name + "[" + string.Join(",", z.Elements.Select(e => e.ToString())) + "]")));
                text.Append("; deck ").Append(Zone("Deck").Elements.Count).Append(" trump ").Append(Zone("Trump").Elements.Count).Append(" trash ").Append(Zone("Trash").Elements.Count);
                return text.ToString();
            }

            public void Submit(ActionDescription action)
            {
                // Every seat's list is dropped before the move is sent, so a stale list is never
                // answered again and waits for an offer see only new ones.
                Offers.Clear();
                Controller.ActionCompleted(action);
            }

            public Zone Zone(string name)
            {
                return Model._dataAccessLayer.GetZoneByName(name);
            }

            public Zone Hand(Player player)
            {
                return Zone(player.Zones.Get("Hand"));
            }

            public Player NextSeat(Player player)
            {
                // Index arithmetic modulo the seat count: with three seats, seat 2 is followed by
                // seat 0.
                return Players.Get((Players.IndexOf(player) + 1) % Players.Count);
            }

            public string Trump
            {
                get { return Model._dataAccessLayer.GetGameData("Trump"); }
            }

            public int Value(Element card)
            {
                // The card's "Value" parameter is looked up in the facade's CardValues table, so
                // ranks compare by that table rather than by their names.
                return ((DurakFacade)Model._game).CardValues.Get(card.Parameters.Get("Value"));
            }

            /// <summary>The rule itself: a higher card of the same suit, or a trump over any other suit.</summary>
            public bool Beats(Element card, Element attack)
            {
                string suit = card.Parameters.Get("Suit"), attackSuit = attack.Parameters.Get("Suit");
                // A trump laid on a trump also lands here and must be higher; a card of a third,
                // non-trump suit returns false.
                if (suit == attackSuit)
                    return Value(card) > Value(attack);
                return suit == Trump;
            }

            public List<Element> UnbeatenCards()
            {
                // A subzone holding exactly one card is an attack not yet covered; a covered pair
                // holds two.
                return Zone("Table").Subzones.Where(z => z.Elements.Count == 1).Select(z => z.Elements.Get(0)).ToList();
            }

            public Zone SubzoneOf(Element card)
            {
                return Zone("Table").Subzones.Single(z => z.Elements.Contains(card));
            }

            /// <summary>
            /// Counts only the direct elements of each zone; the Table entry leaves out the cards
            /// in its subzones.
            /// </summary>
            private Dictionary<string, int> CountCards()
            {
                var counts = new Dictionary<string, int>();
                foreach (string name in new[] { "Deck", "Trump", "Table", "Trash" })
                    counts[name] = Zone(name).Elements.Count;
                foreach (Player player in Players)
                    counts[player.Zones.Get("Hand")] = Hand(player).Elements.Count;
                return counts;
            }

            public int CardsInPlay()
            {
                // The Table's subzones are added here because CountCards misses them; a whole game
                // must still total 36.
                int table = Zone("Table").Elements.Count + Zone("Table").Subzones.Sum(z => z.Elements.Count);
                return CountCards().Where(c => c.Key != "Table").Sum(c => c.Value) + table;
            }

            /// <summary>
            /// Lowest first: cards of other suits before trumps, then by value, the way the bots hold
            /// back their trumps.
            /// </summary>
            private IEnumerable<ActionDescription> Cheapest(IEnumerable<ActionDescription> moves)
            {
                // With Hearts as trump, a spade ranked above the lowest heart still sorts first,
                // because any non-trump comes before any trump.
                return moves.OrderBy(a => a.ElementToMove.Parameters.Get("Suit") == Trump ? 1 : 0).ThenBy(a => Value(a.ElementToMove));
            }

            /// <summary>
            /// The seats answer from the lists the model gave them: the defender covers with its
            /// cheapest card (the first defender takes once, so a take is sure to happen), the
            /// attacker leads its cheapest card, attackers throw in cards of other suits than the
            /// trump and pass when they may. Only one move is sent at a time.
            /// </summary>
            public void Bots(Table table)
            {
                ActionDescription move = null;
                // The defender is asked first, so it covers or takes before attackers throw in
                // more.
                foreach (Player player in Players.OrderBy(p => p.Roles.Contains(RoleType.Defender) ? 0 : 1))
                {
                    logic.List<ActionDescription> offer = Offers.GetValueOrDefault(player.Id);
                    if (offer == null || offer.Count == 0)
                        continue;
                    move = Choose(player, offer);
                    if (move != null)
                        break;
                }
                if (move == null)
                {
                    // Nobody wants to move on their own: the first seat with a list takes its first choice.
                    move = Offers.Values.Where(o => o != null && o.Count > 0).Select(o => o.Get(0)).FirstOrDefault();
                }
                if (move != null)
                    Send(move);
            }

            /// <summary>Attackers as in Bots; the defender always takes.</summary>
            public void AttackersAndATakingDefender(Table table)
            {
                foreach (Player player in Players)
                {
                    logic.List<ActionDescription> offer = Offers.GetValueOrDefault(player.Id);
                    if (offer == null || offer.Count == 0)
                        continue;
                    // A defender whose list has no TakeAll yields null, and the loop moves on to
                    // the next seat.
                    ActionDescription move = player.Roles.Contains(RoleType.Defender)
                        ? offer.FirstOrDefault(a => a.ActionType == "TakeAll")
                        : Choose(player, offer) ?? offer.Get(0);
                    if (move != null)
                    {
                        Send(move);
                        return;
                    }
                }
            }

            private ActionDescription Choose(Player player, logic.List<ActionDescription> offer)
            {
                List<ActionDescription> cards = offer.Where(a => a.ActionType == "MoveCard").ToList();
                ActionDescription take = offer.FirstOrDefault(a => a.ActionType == "TakeAll");
                ActionDescription pass = offer.FirstOrDefault(a => a.ActionType == "Pass");
                // A defender takes the first time it may; later it covers with its cheapest card,
                // or takes when it has nothing to cover with.
                if (player.Roles.Contains(RoleType.Defender))
                {
                    if (!_hasTaken && take != null)
                        return take;
                    return Cheapest(cards).FirstOrDefault() ?? take;
                }
                // On an empty table the attacker leads, and may use its cheapest card of any suit.
                if (Zone("Table").IsEmpty)
                    return Cheapest(cards).FirstOrDefault();
                // A throw-in never uses a trump; with no other card the attacker passes, and gets
                // null when no pass was offered.
                return Cheapest(cards.Where(a => a.ElementToMove.Parameters.Get("Suit") != Trump)).FirstOrDefault() ?? pass;
            }

            private void Send(ActionDescription move)
            {
                // The move's PlayerId picks the seat, and Single requires exactly one seat with
                // that id.
                Player player = Players.Single(p => p.Id == move.PlayerId);
                if (move.ActionType == "TakeAll")
                    _hasTaken = true;
                // Moves are counted when sent, before the model answers: a defender's card is a
                // defence, a card on an empty table is a lead, and any other card is a throw-in.
                if (move.ActionType == "MoveCard")
                {
                    if (player.Roles.Contains(RoleType.Defender))
                        Defences++;
                    else if (Zone("Table").IsEmpty)
                        Attacks++;
                    else
                        ThrowIns++;
                }
                Submit(move);
            }
        }
    }
}
