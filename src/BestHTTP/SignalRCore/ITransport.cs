/*
 * SignalR Core transport contract: it starts connecting or closing, sends raw byte messages,
 * exposes transfer mode, type, state and error reason, and raises an event with two
 * TransportStates values when its state changes.
 */
using System;

namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Common members of the transports.
    /// </summary>
    public interface ITransport
    {
        TransferModes TransferMode { get; }
        TransportTypes TransportType { get; }
        TransportStates State { get; }

        string ErrorReason { get; }

        event Action<TransportStates, TransportStates> OnStateChanged;

        void StartConnect();
        void StartClose();

        void Send(byte[] msg);
    }
}
