using System;

namespace Host
{
    /// <summary>The player at the table: plays the local seat's cards the way the player's input system hands them on.</summary>
    sealed class TablePlayer
    {
        private readonly Action<string> _report;

        public TablePlayer(Action<string> report)
        {
            _report = report;
        }

        public void Act()
        {
        }
    }
}
