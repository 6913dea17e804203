/*
 * Base for the strategies that merge one ZoneData move record into the table's card arrays:
 * cardsToPlaces, cardsName and cardsIndexes. Its helpers keep GameTableSystem.TableSubzonesCache
 * up to date. That cache maps each subzone name to a two-slot array of card indexes, where -1
 * marks an empty slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using model;
using Zentenex.Helper;

namespace GameTableCore.MergeInputsStrategy.AttachCardStrategy
{
    internal abstract class BaseAttachStrategy
    {
        #region Public Methods

        public abstract void MergeData(
            ServerTableInput.ZoneData zoneData, string[] cardsToPlaces, Dictionary<int, Element> cardsName, Dictionary<string, int> cardsIndexes);

        #endregion

        #region Protected Methods

        /// <summary>
        /// Joins the cards' names with "; " after each one. No cards gives an empty card list in
        /// the message.
        /// </summary>
        protected string FormatExceptionMessage(ServerTableInput.ZoneData zoneData)
        {
            string cardsNames = string.Empty;

            if (zoneData.Cards != null && zoneData.Cards.Count > 0)
            {
                StringBuilder cardsNamesBuilder = new StringBuilder(zoneData.Cards.Count);
                foreach (Element card in zoneData.Cards)
                {
                    cardsNamesBuilder.Append(card.ToString() + "; ");
                }

                cardsNames = cardsNamesBuilder.ToString();
            }

            return $"Unknown movement from {zoneData.ZoneFromName}. ZoneTo: {zoneData.ZoneToName}; Cards: {cardsNames}";
        }

        /// <summary>
        /// Creates the two-slot entry if the zone is missing. A server move uses the card's
        /// position in the server subzone as the slot, so element 0 goes to slot 0. A player's own
        /// move takes the first empty slot. When no slot is found it logs and leaves the cache as
        /// it was.
        /// </summary>
        protected void AddCardToSubzonesCache(string zone, Element card, int cardIndex, bool isPlayerMove = false)
        {
            if (!GameTableSystem.Instance.TableSubzonesCache.ContainsKey(zone))
            {
                GameTableSystem.Instance.TableSubzonesCache.Add(zone, new[] { -1, -1 });
            }

            int cardPositionIndex = -1;

            if (!isPlayerMove)
            {
                if (!ServerTableInput.SubzonesDataCache.ContainsKey(zone))
                {
                    SyrinoLogger.LogError($"Zone didn't found in SubzonesDataCache; Card: {card.ToString()}; Zone {zone}");
                    return;
                }

                for (int i = 0; i < ServerTableInput.SubzonesDataCache[zone].Elements.Count; i++)
                {
                    Element element = ServerTableInput.SubzonesDataCache[zone].Elements[i];
                    if (element.Equals(card))
                    {
                        cardPositionIndex = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < GameTableSystem.Instance.TableSubzonesCache[zone].Length; i++)
                {
                    if (GameTableSystem.Instance.TableSubzonesCache[zone][i] == -1)
                    {
                        cardPositionIndex = i;
                        break;
                    }
                }
            }

            if (cardPositionIndex == -1)
            {
                SyrinoLogger.LogError($"Card didn't found in SubzonesDataCache; Card: {card.ToString()}; Zone {zone}");
                return;
            }

            GameTableSystem.Instance.TableSubzonesCache[zone][cardPositionIndex] = cardIndex;
        }

        /// <summary>
        /// Frees only the first slot holding this index. An unknown zone or index changes nothing.
        /// </summary>
        protected void RemoveCardFromSubzonesCache(string zone, int cardIndex)
        {
            if (GameTableSystem.Instance.TableSubzonesCache.ContainsKey(zone))
            {
                for (int j = 0; j < GameTableSystem.Instance.TableSubzonesCache[zone].Length; j++)
                {
                    int subzoneCardIndex = GameTableSystem.Instance.TableSubzonesCache[zone][j];
                    if (cardIndex == subzoneCardIndex)
                    {
                        GameTableSystem.Instance.TableSubzonesCache[zone][j] = -1;
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
