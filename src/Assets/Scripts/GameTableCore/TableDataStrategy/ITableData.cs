/*
 * Table data contract exposing the turn timeout, players and their maximum count, current room,
 * actions, hand zone name and game state. It also compares a hand card with an added card, and
 * Init returns card lookups through three out parameters: a string array, an int-to-element map
 * and a string-to-int map. It reports whether transfer exists and whether a player's timer is
 * active.
 */
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Multiplayer.Rooms;
using System.Collections.Generic;

namespace Assets.Scripts.GameTableCore.TableDataStrategy
{
    interface ITableData
    {
        int TurnTimeout { get; }
        List<model.Player> Players { get; }
        int MaxPlayersCount { get; }
        Room CurrentRoom { get; }
        List<model.ActionDescription> Actions { get; }
        string PlayerHandZoneName { get; }
        MultiplayerGameState GameState { get; }
        int CardsInHandComparer(model.Element cardInHand, model.Element addedCard);
        void Init(out string[] cardsToPlaces, out Dictionary<int, model.Element> cardsName, out Dictionary<string, int> cardsIndexes);

        bool HaveTransfer { get; }

        bool IsPlayerTimerActive(string playerId);
    }
}
