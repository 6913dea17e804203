using System;

namespace gameLogic.eventArgs
{
    /// <summary>
    /// How many bankrupt top-ups the player has used, as the server counts them.
    /// </summary>
    public class BankruptChipsActivatiedEventArgs : EventArgs
    {
        public BankruptChipsActivatiedEventArgs(int activations)
        {
            Activations = activations;
        }

        public int Activations { get; private set; }
    }
}
