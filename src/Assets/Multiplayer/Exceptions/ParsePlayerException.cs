/*
 * An exception type that carries only a message string, passed on to Exception.
 */
using System;

namespace Assets.Multiplayer.Exceptions
{
    internal class ParsePlayerException : Exception
    {
        public ParsePlayerException(string message) : base(message) { }
    }
}
