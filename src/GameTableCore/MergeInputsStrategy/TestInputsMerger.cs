/*
 * Rebuilds where the cards sit in GameTableSystem.Instance. CardsToPlaces maps a card index to a
 * place name, TableSubzonesCache maps a subzone name to two card slots with -1 for empty, and
 * CardsCountInPlaces counts cards per place. MergeData first makes the slots and CardsToPlaces
 * agree, then applies pending drop inputs, then recounts; ResetData does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameTableCore.TableDataStrategy;
using GameTableCore.Systems;

namespace GameTableCore.MergeInputsStrategy {
    internal class TestInputsMerger : IInputsMerger {
        private readonly ITableData _tableData;

        public TestInputsMerger(ITableData tableData) {
            _tableData = tableData;
        }
        
        public void MergeData() {
            // Check subzones cards
            var keys = GameTableSystem.Instance.TableSubzonesCache.Keys.ToArray();
            var values = GameTableSystem.Instance.TableSubzonesCache.Values.ToArray();
            for (var i = 0; i < keys.Length; i++) {
                if (values[i][0] >= 0 && GameTableSystem.Instance.CardsToPlaces[values[i][0]] != keys[i])
                    GameTableSystem.Instance.TableSubzonesCache[keys[i]][0] = -1;
                        
                if (values[i][1] >= 0 && GameTableSystem.Instance.CardsToPlaces[values[i][1]] != keys[i])
                    GameTableSystem.Instance.TableSubzonesCache[keys[i]][1] = -1;
            }

            // Reverse pass: a card recorded in a subzone but in neither slot takes slot 0, else
            // slot 1. With both slots full it stays named there without a slot.
            for (var i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++) {
                if (GameTableSystem.Instance.TableSubzonesCache.ContainsKey(GameTableSystem.Instance.CardsToPlaces[i])) {
                    var cards = GameTableSystem.Instance.TableSubzonesCache[GameTableSystem.Instance.CardsToPlaces[i]];
                    if (cards[0] != i && cards[1] != i) {
                        if (cards[0] < 0) GameTableSystem.Instance.TableSubzonesCache[GameTableSystem.Instance.CardsToPlaces[i]][0] = i;
                        else if (cards[1] < 0) GameTableSystem.Instance.TableSubzonesCache[GameTableSystem.Instance.CardsToPlaces[i]][1] = i;
                    }
                }
            }
            
            // Test inputs join the player drops and are then cleared, so each one is applied once.
            if (GameTableSystem.TestInput == null)
                GameTableSystem.TestInput = new Dictionary<int, string>();
            
            var inputs = PlayerInputSystem.PlayerDropData;

            foreach (var input in GameTableSystem.TestInput)
                inputs.Add(input.Key, input.Value);
            
            GameTableSystem.TestInput.Clear();
            
            foreach (var pair in inputs) {
                // Drops for card indexes outside CardsToPlaces are ignored.
                if (pair.Key < 0 || pair.Key >= GameTableSystem.Instance.CardsToPlaces.Length) continue;

                // For Table or NoMoveZone, the card leaves its slot and takes the first free
                // subzone slot in enumeration order, slot 0 before slot 1. With none free, it goes
                // to the hand zone without a slot.
                if (pair.Value == "Table" || pair.Value == "NoMoveZone") {
                    var name = GameTableSystem.Instance.PlayerHandZoneName;
                    var index = -1;
                    ReleaseSlot(pair.Key);
                    
                    foreach (var node in GameTableSystem.Instance.TableSubzonesCache) {
                        if (node.Value[0] == -1) {
                            name = node.Key;
                            index = 0;
                            break;
                        }
                        if (node.Value[1] == -1) {
                            name = node.Key;
                            index = 1;
                            break;
                        }
                    }

                    GameTableSystem.Instance.CardsToPlaces[pair.Key] = name;
                    
                    if (index >= 0) {
                        GameTableSystem.Instance.TableSubzonesCache[name][index] = pair.Key;
                    }
                    
                    continue;
                }
                
                // For a named subzone, the card takes slot 0, then slot 1, and otherwise goes to
                // the hand zone. Other place names are stored as is, without releasing a slot.
                if (pair.Value.Contains("TableSubzone")) {
                    ReleaseSlot(pair.Key);
                    if (GameTableSystem.Instance.TableSubzonesCache[pair.Value][0] == -1) {
                        GameTableSystem.Instance.CardsToPlaces[pair.Key] = pair.Value;
                        GameTableSystem.Instance.TableSubzonesCache[pair.Value][0] = pair.Key;
                    } else if (GameTableSystem.Instance.TableSubzonesCache[pair.Value][1] == -1) {
                        GameTableSystem.Instance.CardsToPlaces[pair.Key] = pair.Value;
                        GameTableSystem.Instance.TableSubzonesCache[pair.Value][1] = pair.Key;
                    } else {
                        GameTableSystem.Instance.CardsToPlaces[pair.Key] = GameTableSystem.Instance.PlayerHandZoneName;
                    }
                } else
                    GameTableSystem.Instance.CardsToPlaces[pair.Key] = pair.Value;
            }
            
            // Recounts from scratch: places Hand, A, Hand give Hand 2 and A 1. Places with no
            // cards get no entry.
            GameTableSystem.Instance.CardsCountInPlaces.Clear();
            
            for (var i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++) {
                if (!GameTableSystem.Instance.CardsCountInPlaces.ContainsKey(GameTableSystem.Instance.CardsToPlaces[i]))
                    GameTableSystem.Instance.CardsCountInPlaces[GameTableSystem.Instance.CardsToPlaces[i]] = 1;
                else
                    GameTableSystem.Instance.CardsCountInPlaces[GameTableSystem.Instance.CardsToPlaces[i]]++;
            }
        }

        public void ResetData() {
            
        }

        /// <summary>
        /// Clears the card from every slot it holds. Writes go into the slot collections, not the
        /// dictionary, so enumerating Values stays valid.
        /// </summary>
        private static void ReleaseSlot(int card) {
            foreach (var slots in GameTableSystem.Instance.TableSubzonesCache.Values) {
                if (slots[0] == card) slots[0] = -1;
                if (slots[1] == card) slots[1] = -1;
            }
        }
    }
}
