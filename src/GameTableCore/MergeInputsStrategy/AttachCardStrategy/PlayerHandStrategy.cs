/*
 * Moves a known card out of the local player's hand to a table subzone or a hand, reusing the
 * index already recorded for that card.
 */
using System;
using System.Collections.Generic;
using GameTableCore.Inputs;
using model;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal class PlayerHandStrategy : BaseAttachStrategy
    {
        public override void MergeData(ServerTableInput.ZoneData zoneData, string[] cardsToPlaces,
            Dictionary<int, Element> cardsName, Dictionary<string, int> cardsIndexes)
        {
            if (!zoneData.IsTableSubzoneTo && !zoneData.IsPlayerHandTo)
            {
                throw new ArgumentException(FormatExceptionMessage(zoneData));
            }

            // Only the first card is processed, and its name must already be in cardsIndexes or
            // the dictionary indexer throws KeyNotFoundException.
            string elementName = zoneData.Cards[0].ToString();
            int index = cardsIndexes[elementName];
            cardsToPlaces[index] = zoneData.ZoneToName;
            if (zoneData.IsTableSubzoneTo)
            {
                AddCardToSubzonesCache(zoneData.ZoneToName, zoneData.Cards[0], index);
            }
        }
    }
}
