using System;
using Assets.Scripts.UI.Views.Chests;

namespace gameLogic.eventArgs
{
    /// <summary>
    /// The chests the server has just given the player; never null.
    /// </summary>
    public class ChestsAddedEventArgs : EventArgs
    {
        public ChestsAddedEventArgs(NewChest[] chests)
        {
            Chests = chests ?? new NewChest[0];
        }

        public NewChest[] Chests { get; private set; }
    }
}
