/*
 * Reports whether a purchase succeeded, together with its purchase id, which is carried on failure
 * as well.
 */
using System;

namespace Assets.Multiplayer.EventArguments
{
    internal class PurchaseCompletedEventArgs : EventArgs
    {
        public PurchaseCompletedEventArgs(bool isSuccess, string purchaseId)
        {
            IsSuccess = isSuccess;
            PurchaseId = purchaseId;
        }

        public bool IsSuccess { get; private set; }
        public string PurchaseId { get; private set; }
    }
}
