/*
 * Wraps a whole service Response without parsing it, leaving handlers to read its data themselves.
 */
using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    public class ResponseEventArgs : EventArgs
    {
        public ResponseEventArgs(Response response)
        {
            Response = response;
        }

        public Response Response { get; private set; }
    }
}
