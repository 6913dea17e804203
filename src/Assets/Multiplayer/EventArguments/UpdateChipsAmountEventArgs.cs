/*
 * Carries a chip amount as a 64-bit integer.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class UpdateChipsAmountEventArgs : EventArgs
    {
        public UpdateChipsAmountEventArgs(Int64 chips)
        {
            Chips = chips;
        }

        public Int64 Chips { get; private set; }
    }
}
