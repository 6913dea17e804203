/*
 * Handles the trump card being taken into a hand, reusing the index it already has.
 */
using System;
using System.Collections.Generic;
using GameTableCore.Inputs;
using model;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal class TrumpStrategy : BaseAttachStrategy
    {
        public override void MergeData(ServerTableInput.ZoneData zoneData, string[] cardsToPlaces,
            Dictionary<int, Element> cardsName,
            Dictionary<string, int> cardsIndexes)
        {
            if (!zoneData.IsOpponentZoneTo && !zoneData.IsPlayerHandTo)
            {
                throw new ArgumentException(FormatExceptionMessage(zoneData));
            }

            // Only the first card is read, and it must already be indexed.
            var elementName = zoneData.Cards[0].ToString();
            var index = cardsIndexes[elementName];
            // A trump taken by an opponent turns hidden, so its name and lookup entry are dropped,
            // while the local hand keeps it named.
            if (zoneData.IsOpponentZoneTo)
            {
                cardsName[index] = null;
                cardsIndexes.Remove(elementName);
            }

            cardsToPlaces[index] = zoneData.ZoneToName;
        }
    }
}
