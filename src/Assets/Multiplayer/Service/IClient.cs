/*
 * Contract for a network client that starts, raises events on connect, disconnect and each
 * received message, sends string messages, and reports when it last saw a response, ping and pong.
 */
using System;
using Assets.Multiplayer.EventArguments;

namespace Assets.Multiplayer.Service
{
    internal interface IClient
    {
        event EventHandler Connected;
        event EventHandler<DisconnectedEventArgs> Disconnected;
        event EventHandler<MessageReceivedEventArgs> MessageReceived;
        void StartClient();
        void Destroy();

        void SetEnable(bool isEnable);
        void Send(string message);

        DateTime LastResponse { get; }
        DateTime LastPing { get; }
        DateTime LastPong { get; }

    }
}
