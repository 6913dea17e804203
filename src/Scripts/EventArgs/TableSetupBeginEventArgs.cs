/*
 * Event data carrying one flag, IsContinue, set at construction.
 */
using System;

namespace Scripts.EventArgs
{
    public class TableSetupBeginEventArgs : System.EventArgs
    {
        public readonly bool IsContinue;

        public TableSetupBeginEventArgs(bool isContinue)
        {
            IsContinue = isContinue;
        }
    }
}
