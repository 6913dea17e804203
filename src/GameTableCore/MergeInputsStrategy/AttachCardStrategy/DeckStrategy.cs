/*
 * Handles cards dealt from the deck by taking fresh indices from the shared
 * InputsMerger.LastFreeIndex counter, which counts downward. Visible destinations get the card's
 * name recorded in both lookups, while trash and opponent destinations only reserve nameless
 * slots.
 */
using System;
using System.Collections.Generic;
using gameLogic.durak;
using GameTableCore.Inputs;
using model;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal class DeckStrategy : BaseAttachStrategy
    {
        public override void MergeData(ServerTableInput.ZoneData zoneData, string[] cardsToPlaces,
            Dictionary<int, Element> cardsName,
            Dictionary<string, int> cardsIndexes)
        {
            // Table subzones, the player's hand and the trump slot receive face-up cards, so each
            // name and index is stored both ways. Example: with LastFreeIndex at 35 and three
            // cards, indices 35, 34 and 33 are used and the counter ends at 32.
            if (zoneData.IsTableSubzoneTo ||
                zoneData.IsPlayerHandTo ||
                zoneData.ZoneToName.Equals(DurakZoneName.Trump))
            {
                foreach (var card in zoneData.Cards)
                {
                    var newIndex = InputsMerger.LastFreeIndex;
                    cardsIndexes[card.ToString()] = newIndex;
                    cardsName[newIndex] = card;
                    cardsToPlaces[newIndex] = zoneData.ZoneToName;
                    InputsMerger.LastFreeIndex--;
                    if (zoneData.IsTableSubzoneTo)
                    {
                        AddCardToSubzonesCache(zoneData.ZoneToName, card, newIndex);
                    }
                }
            }
            else if (zoneData.ZoneToName.Equals(DurakZoneName.Trash) ||
                     zoneData.IsOpponentZoneTo)
            {
                // Trash and opponent hands receive only a count, so each slot gets a null name,
                // and opponent slots are queued in that opponent's OpponentsData list so
                // OpponentStrategy can reuse them when that opponent plays a card.
                for (var i = 0; i < zoneData.CardsCount; i++)
                {
                    var newIndex = InputsMerger.LastFreeIndex;
                    cardsName[newIndex] = null;
                    cardsToPlaces[newIndex] = zoneData.ZoneToName;
                    if (zoneData.IsOpponentZoneTo)
                    {
                        InputsMerger.OpponentsData[zoneData.ZoneToName].Add(newIndex);
                    }

                    InputsMerger.LastFreeIndex--;
                }
            }
            else
            {
                // Any other destination from the deck is rejected.
                throw new ArgumentException(FormatExceptionMessage(zoneData));
            }
        }
    }
}
