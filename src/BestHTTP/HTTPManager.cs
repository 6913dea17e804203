using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using BestHTTP.Authentication;

using BestHTTP.Statistics;

namespace BestHTTP
{
    /// <summary>
    /// The supported and currently available protocols.
    /// </summary>
    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown is 0, which is the value of any SupportedProtocols field that was never
        /// assigned.
        /// </summary>
        Unknown,

        HTTP,

        /// <summary>
        /// A WebSocket connection starts as an HTTP request and then switches protocol through the
        /// upgrade handshake.
        /// </summary>
        WebSocket,

        /// <summary>
        /// Server-sent events arrive as a stream over one long-lived HTTP response.
        /// </summary>
        ServerSentEvents
    }

    /// <summary>
    /// Delegate for series of HTTP related events.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Called for each header in an HTTP response.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// A delegate used also for the Upload related events.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// A delegate used also for the Download and Upload related events.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// Called just before an HTTP redirection is processed.
    /// </summary>
    /// <param name="req">Original request object.</param>
    /// <param name="resp">Response object with values of source uri.</param>
    /// <param name="redirectUri">Redirect uri.</param>
    /// <returns>Return false if you don't want to process / default is true</returns>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Called just before the request's headers being sent, so you can modify them.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Called when a new connection established.
    /// </summary>
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    /// <summary>
    /// Interface with essential methods.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// This is checked alongside HandleEvents, which runs every frame. A closed protocol has
        /// nothing left to handle.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// This function called in every frame.
        /// </summary>
        void HandleEvents();
    }
}
