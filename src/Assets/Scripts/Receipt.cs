/*
 * Serializable receipt holding store, transaction id and payload text.
 */
using System;

namespace Assets.Scripts
{
    [Serializable]
    public struct Receipt
    {
        public string store;
        public string transactionID;
        public string payload;
    }
}
