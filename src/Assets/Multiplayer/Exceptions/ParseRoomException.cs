/*
 * A message-only exception, a separate type from ParsePlayerException so that catch blocks can
 * tell the two apart.
 */
using System;

namespace Assets.Multiplayer.Exceptions
{
    internal class ParseRoomException : Exception
    {
        public ParseRoomException(string message) : base(message) { }
    }
}
