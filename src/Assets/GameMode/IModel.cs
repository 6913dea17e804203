using System;
using System.Collections.Generic;
using model;

namespace Assets.GameMode
{
    public interface IModel
    {
        /// <summary>
        /// Ключ для колбека вида (GameDataArgs data), аргументом получится объект с данными игры, дейтсвиями и состоянием объединенными в одном месте
        /// </summary>
        string ActionDescriptionCallbackKey { get; }
        string Trump { get; } //Козырь
        int Round { get; } //Текущий раунд нумеруется с единицы

        /// <summary>
        /// isSingle defaults to true, so the other mode needs an explicit false.
        /// </summary>
        void AddCallback(string key, Action<EventArgs> callback, bool isSingle = true);
        /// <summary>
        /// callback is optional, so the key alone may be passed.
        /// </summary>
        void RemoveCallback(string key, Action<EventArgs> callback = null);

        // технические

        Zone GetZoneByName(string zoneName);
        List<Player> GetAllPlayers();
        /// <summary>
        /// The players from GetAllPlayers minus those for whom IsLeaver holds.
        /// </summary>
        List<Player> GetPlayersExceptLeavers();
        Player GetPlayerById(string playerId);
        int CompareElements(Element firstElement, Element secondElement);
        int GetTurnTimeout();
        bool IsPlayerTimerActive(string playerId);
        bool IsLeaver(string playerId);
    }
}
