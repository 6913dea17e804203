/*
 * Declares what a game-mode controller must offer: attaching to a room, finishing table setup,
 * reporting actions, ending rounds, messaging the server, exiting or repeating a game, and
 * clearing.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Rooms;
using model;

namespace Assets.GameMode
{
    public interface IController
    {
        void AttachToRoom(Room room);
        void FinishTableCreation(GameDataState state, long timeoutCorrection);
        void ActionCompleted(ActionDescription action);
        void EndRound(string reason);
        void SetCreateActionsAvailability(bool canCreate);
        void SendMessageToServer(string message, Player player);
        void EndRoundPreparationsFinished();
        void ExitFromGame(bool isSurrender);
        void RepeatGame(List<Player> players);
        void Clear();
    }
}
