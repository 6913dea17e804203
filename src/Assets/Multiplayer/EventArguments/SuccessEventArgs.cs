/*
 * Carries a single success flag for events whose only result is pass or fail.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class SuccessEventArgs : EventArgs
    {
        public SuccessEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; private set; }
    }
}
