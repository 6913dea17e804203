/*
 * Builds a debug game state from strings stored in ClientOnlySaver's SmartHashtable instead of a
 * random deal. IsActive reads the debug_manualSetup flag. SetupCards fills the deck and sets the
 * trump. SetupHands then gives each player cards, a role and a state, adds a new table subzone and
 * clears the flag. Cards are written as a value plus a suit letter, separated by ';', such as
 * "10H;QS". Each step waits on the model's promises before the next, and each method resolves its
 * own Deferred at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameMode;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace logic
{
    public class ManualSetup
    {
        private model.Model _model;
        private string _gameId;
        /// <summary>
        /// Maps the suit letters typed in the debug strings to the suit names stored on cards; it
        /// is also used to recognise a bare suit letter as the trump.
        /// </summary>
        private Dictionary<string, string> _suitMatch;
        /// <summary>
        /// Allowed card values; CreateCard rejects anything else, so "1H" or "11S" throws.
        /// </summary>
        private string[] _values;
        /// <summary>
        /// Maps role letters A, D and P to model.RoleType values for the debug_playerRole entries.
        /// </summary>
        private Dictionary<string, string> _rolesMatch;

        public ManualSetup(model.Model model, string gameId)
        {
            _model = model;
            _gameId = gameId;
            _suitMatch = new Dictionary<string, string>() { { "H", "Hearts" }, { "S", "Spades" }, { "D", "Diamonds" }, { "C", "Clubs" } };
            _values = new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
            _rolesMatch = new Dictionary<string, string>() { { "A", global::model.RoleType.Attacker }, { "D", global::model.RoleType.Defender }, { "P", global::model.RoleType.Pending } };
        }

        public Promise<bool> IsActive()
        {
            // Any stored value other than the exact string "True" counts as inactive, including a
            // missing key.
            return Promise<bool>.resolve(ClientOnlySaver.Instance.SmartHashtable.GetString("debug_manualSetup", "False") == "True");
        }

        public Promise<bool> SetupCards()
        {
            Deferred<bool> deferred = new Deferred<bool>();
            // Read before the async chain starts; an empty value means no deck cards are created.
            var cardsInDeck = ClientOnlySaver.Instance.SmartHashtable.GetString("debug_cardsInDeck", string.Empty);

            _model.GetZoneByNameAsync("Deck", _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone deckZone) => {
                List<Promise<bool>> createCardsPromises = new List<Promise<bool>>();
                string[] cards = new string[0];
                if (!string.IsNullOrEmpty(cardsInDeck))
                {
                    // Upper-cases, then strips trailing spaces, then trailing ';'. So "ah; kd; "
                    // becomes "AH; KD" and splits into "AH" and " KD"; CreateCard trims the
                    // leading space.
                    cardsInDeck = cardsInDeck.ToUpper().TrimEnd(' ').TrimEnd(';');
                    cards = cardsInDeck.Split(';');

                
                    foreach (var c in cards)
                    {
                        var card = CreateCard(c);
                    
                        // Each card goes into the deck's Elements and is passed to
                        // FinishElementCreationAsync with the deck's name. All those promises are
                        // collected, so the trump step waits for every card.
                        deckZone.Elements.Add(card);
                        createCardsPromises.Add(_model.FinishElementCreationAsync(card, deckZone.Name, _gameId));
                    }
                }


                // Promise.all resolves at once for an empty list, so the trump step also runs when
                // the deck string was empty.
                Promise<Object>.all(createCardsPromises).then<object>(new CallbackListener<object>(results => {
                    var trumpCardText = ClientOnlySaver.Instance.SmartHashtable.GetString("debug_trump", string.Empty);
                    if (string.IsNullOrEmpty(trumpCardText))
                        throw new ArgumentException("No trump declared!", "trumpCardText");

                    trumpCardText = trumpCardText.ToUpper().TrimEnd(' ').TrimEnd(';');

                    // With an empty deck, a lone suit letter such as "H" only records the trump
                    // suit "Hearts" as game data. Otherwise the text must be a full card, e.g.
                    // "6S", which is created in the Trump zone and whose suit, "Spades", becomes
                    // the trump. A bare letter with a non-empty deck fails in CreateCard because
                    // its value is empty.
                    if (cards.Length == 0 && _suitMatch.ContainsKey(trumpCardText))
                    {
                        _model.AddGameData("Trump", _suitMatch[trumpCardText], _gameId);
                        deferred.resolve(true);
                    }
                    else
                    {
                        _model.GetZoneByNameAsync("Trump", _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone trumpZone) => {
                            var trump = CreateCard(trumpCardText);

                            trumpZone.Elements.Add(trump);
                            _model.FinishElementCreationAsync(trump, trumpZone.Name, _gameId).then<bool>(new CallbackListener<bool>((bool isCompleted) => {
                                _model.AddGameData("Trump", trump.Parameters.Get("Suit"), _gameId);
                                deferred.resolve(true);

                            }));
                        }));
                    }
                }));
            }));
            return deferred.promise();
        }

        public Promise<bool> SetupHands()
        {
            Deferred<bool> deferred = new Deferred<bool>();

            try
            {
                _model.GetAllPlayersAsync(_gameId).then<List<model.Player>>(new CallbackListener<List<model.Player>>((List<model.Player> players) => {
                    _model.GetZoneByNameAsync("Deck", _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone deckZone) => {
                        // Resolved by SetupPlayerHand once every player is handled; only then is
                        // the table subzone added and the flag cleared.
                        Deferred<bool> mainDeferred = new Deferred<bool>();

                        mainDeferred.promise().then<bool>(new CallbackListener<bool>((bool isCompleted) => {
                            _model.GetZoneByNameAsync("Table", _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone tableZone) => {
                                // The new subzone's name counts from the existing subzones: a
                                // table with 2 subzones gets "TableSubzone3".
                                _model.AddSubzoneAsync(tableZone, tableZone.Name + "Subzone" + (tableZone.Subzones.Count + 1), "All", "Card", _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone newSubzone) => {
                                    // Resetting the flag and saving means the next game deals
                                    // normally unless the flag is set again.
                                    ClientOnlySaver.Instance.SmartHashtable.SetString("debug_manualSetup", "False");
                                    ClientOnlySaver.Instance.Save();
                                    deferred.resolve(true);
                                }));
                            }));
                        }));

                        SetupPlayerHand(players, deckZone, 0, mainDeferred);
                    }));
                }));
            }
            catch (Exception ex)
            {
                // Logs and rethrows; an exception thrown from a callback that runs after this
                // method has returned doesn't pass through here.
                logic.Logger.WriteError("SetupHands exception: " + ex.Message + ": StackTrace: " + ex.StackTrace);
                throw;
            }

            return deferred.promise();
        }

        /// <summary>
        /// Handles players one at a time by recursion: each player's async chain calls this again
        /// with the next index, and an index past the end resolves mainDeferred. With no players it
        /// resolves at once.
        /// </summary>
        private void SetupPlayerHand(List<model.Player> players, model.Zone deckZone, int currentPlayerIndex, Deferred<bool> mainDeferred)
        {
            if (currentPlayerIndex >= players.Count)
            {
                mainDeferred.resolve(true);
                return;
            }
            else
            {
                SyrinoLogger.Log("SetupHands::Player " + currentPlayerIndex);
                var player = players[currentPlayerIndex];
                // Keys are 1-based: player index 0 reads debug_playerCards1 and debug_playerRole1.
                var playerCardsText = ClientOnlySaver.Instance.SmartHashtable.GetString("debug_playerCards" + (currentPlayerIndex+1), string.Empty);

                if (string.IsNullOrEmpty(playerCardsText))
                    throw new ArgumentException("Players cards string is empty!", "playerCardsText");

                playerCardsText = playerCardsText.ToUpper().TrimEnd(' ').TrimEnd(';');

                // "E" marks a player as already finished: the state is set to Ended, no cards are
                // created and no role is read.
                if (playerCardsText.Equals("E"))
                {
                    _model.SetPlayerStateAsync(player, model.StateType.Ended, _gameId).then<bool>(new CallbackListener<bool>((bool isSet) => { SetupPlayerHand(players, deckZone, currentPlayerIndex + 1, mainDeferred); }));
                    return;
                }

                _model.GetZoneByNameAsync(player.Zones["Hand"], _gameId).then<model.Zone>(new CallbackListener<model.Zone>((model.Zone handZone) => {
                    var createCardsPromises = new List<Promise<bool>>();
                    string[] cards = playerCardsText.Split(';');

                    foreach (var c in cards)
                    {
                        var card = CreateCard(c);

                        // Hand cards are created in the deck zone and then moved to the hand. The
                        // creation promise and the move promise for each card are collected and
                        // awaited together.
                        deckZone.Elements.Add(card);
                        createCardsPromises.Add(_model.FinishElementCreationAsync(card, deckZone.Name, _gameId));
                        createCardsPromises.Add(_model.MoveElementAsync(deckZone, handZone, card, "Game", _gameId));
                    }

                    Promise<Object>.all(createCardsPromises).then<object>(new CallbackListener<object>(result => {
                        var roleText = ClientOnlySaver.Instance.SmartHashtable.GetString("debug_playerRole" + (currentPlayerIndex+1), string.Empty);
                        if (string.IsNullOrEmpty(roleText))
                            throw new ArgumentException("Player role is not defined.", "roleText");

                        roleText = roleText.ToUpper().TrimEnd(' ').TrimEnd(';');
                        // After trimming, the role text must be exactly A, D or P.
                        if (!_rolesMatch.ContainsKey(roleText))
                            throw new ArgumentException("Role for key " + roleText + " not found.", "roleText");

                        _model.SetPlayerRoleAsync(player, _rolesMatch[roleText], _gameId).then<bool>(new CallbackListener<bool>((isRoleSet) => {
                            // The role is set before the InGame state, and only after both does
                            // the next player start.
                            _model.SetPlayerStateAsync(player, model.StateType.InGame, _gameId).then<bool>(new CallbackListener<bool>((isStateSet) => {
                                SetupPlayerHand(players, deckZone, currentPlayerIndex + 1, mainDeferred);
                            }));
                        }));
                    }));
                }));
            }
        }

        /// <summary>
        /// Parses one card token: the last character is the suit letter and the rest is the value,
        /// so " 10h" gives Suit "Hearts" and Value "10". An empty token, such as one from ";;", has
        /// no last character, and indexing it throws.
        /// </summary>
        private model.Element CreateCard(string cardParametersString)
        {
            cardParametersString = cardParametersString.Trim(' ').ToUpper();
            var suitStr = cardParametersString[cardParametersString.Length - 1].ToString();
            if (_suitMatch.ContainsKey(suitStr))
                suitStr = _suitMatch[suitStr];
            else
                throw new ArgumentException("Not found card suit with key - " + suitStr, "suit");
            var valueStr = cardParametersString.Substring(0, cardParametersString.Length - 1);
            if (!_values.Any(v => v.Equals(valueStr)))
                throw new ArgumentException("Not found card value with key - " + valueStr, "value");

            var cardParameters = new Dictionary<string, string>()
                {
                    {"Suit", suitStr},
                    {"Value", valueStr},
                };

            return new model.Element(cardParameters);
        }
    }
}
