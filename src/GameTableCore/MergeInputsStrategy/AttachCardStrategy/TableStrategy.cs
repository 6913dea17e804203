/*
 * Moves cards off a table subzone to a hand or the trash. Each card is removed from the source
 * subzone's cache and its place is updated.
 */
using System;
using System.Collections.Generic;
using gameLogic.durak;
using GameTableCore.Inputs;
using model;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal class TableStrategy : BaseAttachStrategy
    {
        public override void MergeData(ServerTableInput.ZoneData zoneData, string[] cardsToPlaces, 
            Dictionary<int, Element> cardsName,
            Dictionary<string, int> cardsIndexes)
        {
            // From the table, only hands and the trash are valid targets.
            if (!zoneData.IsOpponentZoneTo && !zoneData.IsPlayerHandTo && !zoneData.ZoneToName.Equals(DurakZoneName.Trash))
            {
                throw new ArgumentException(FormatExceptionMessage(zoneData));
            }

            foreach (var card in zoneData.Cards)
            {
                string elementName = card.ToString();
                int index = cardsIndexes[elementName];
                // Cards going to an opponent or the trash become unseen, so the name is cleared
                // and the lookup entry removed; cards going to the local hand keep both.
                if (zoneData.IsOpponentZoneTo || zoneData.ZoneToName.Equals(DurakZoneName.Trash))
                {
                    cardsName[index] = null;
                    cardsIndexes.Remove(elementName);
                }

                RemoveCardFromSubzonesCache(zoneData.ZoneFromName, index);
                cardsToPlaces[index] = zoneData.ZoneToName;
            }
        }
    }
}
