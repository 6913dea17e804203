/*
 * Resolves cards an opponent plays onto the table by turning one of that opponent's hidden slots
 * into a named card. Slots come from InputsMerger.OpponentsData, a per-opponent list of indices
 * that DeckStrategy fills. When the list runs dry it is rebuilt from cardsToPlaces, and only if it
 * is still empty is a fresh deck index used.
 */
using System;
using System.Collections.Generic;
using gameLogic.durak;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using model;
using Zentenex.Helper;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal class OpponentStrategy : BaseAttachStrategy
    {
        public override void MergeData(ServerTableInput.ZoneData zoneData, string[] cardsToPlaces,
            Dictionary<int, Element> cardsName,
            Dictionary<string, int> cardsIndexes)
        {
            if (zoneData.IsTableSubzoneTo)
            {
                foreach (var card in zoneData.Cards)
                {
                    var newIndex = InputsMerger.LastFreeIndex;
                    // An empty list triggers a rebuild of every opponent's list from the current
                    // placement array.
                    if (InputsMerger.OpponentsData[zoneData.ZoneFromName].Count == 0)
                    {
                        RestoreOpponentsCache(cardsToPlaces);
                    }

                    if (InputsMerger.OpponentsData[zoneData.ZoneFromName].Count == 0)
                    {
                        // Still empty after the rebuild, so the LastFreeIndex value read above
                        // becomes a new slot and the counter moves past it.
                        SyrinoLogger.LogError("Not found card indexes in opponent's cards cache. "
                                           + "Card will be taken from deck. ZoneData: " + zoneData);
                        InputsMerger.LastFreeIndex--;
                    }
                    else
                    {
                        // Takes the first queued slot; Remove drops the first occurrence of that
                        // value, which is this entry.
                        newIndex = InputsMerger.OpponentsData[zoneData.ZoneFromName][0];
                        InputsMerger.OpponentsData[zoneData.ZoneFromName].Remove(newIndex);
                    }

                    cardsIndexes[card.ToString()] = newIndex;
                    cardsName[newIndex] = card;
                    cardsToPlaces[newIndex] = zoneData.ZoneToName;
                    if (zoneData.IsTableSubzoneTo)
                    {
                        AddCardToSubzonesCache(zoneData.ZoneToName, card, newIndex);
                    }
                }
            }
            else
            {
                // Opponents may only play to table subzones.
                throw new ArgumentException(FormatExceptionMessage(zoneData));
            }
        }

        /// <summary>
        /// Clears all opponent lists, then re-adds, in ascending order, each index whose place ends
        /// with the player-hand suffix and is not the local player's own hand, so every opponent's
        /// hidden slots are collected again.
        /// </summary>
        private void RestoreOpponentsCache(string[] cardsToPlaces)
        {
            foreach (var opponentData in InputsMerger.OpponentsData)
            {
                opponentData.Value.Clear();
            }

            for (var i = 0; i < cardsToPlaces.Length; i++)
            {
                var place = cardsToPlaces[i];
                if (!place.Equals(GameTableSystem.Instance.PlayerHandZoneName) &&
                    place.EndsWith(DurakZoneName.PlayerHand))
                {
                    InputsMerger.OpponentsData[place].Add(i);
                }
            }
        }
    }
}
