using System;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// IsClientStart is true for the notice a client raises when it (re)starts, before it connects,
    /// and false when a live connection drops.
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        public DisconnectedEventArgs(bool isClientStart)
        {
            IsClientStart = isClientStart;
        }

        public bool IsClientStart { get; private set; }
    }
}
