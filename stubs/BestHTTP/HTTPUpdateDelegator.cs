// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the update object that brings callbacks to the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BestHTTP.Extensions;

namespace BestHTTP
{
    /// <summary>
    /// Work finished on network threads is queued here and run on the next frame, on Unity's main thread, as
    /// BestHTTP does from its update object; registered heartbeats tick once a frame with the time since the last one.
    /// </summary>
    internal static class HTTPUpdateDelegator
    {
        private static readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();
        private static readonly List<IHeartbeat> Heartbeats = new List<IHeartbeat>();
        private static DateTime _lastUpdate = DateTime.UtcNow;

        static HTTPUpdateDelegator() { UnityEngine.Engine.FrameUpdated += OnUpdate; }

        internal static void Post(Action action) { Queue.Enqueue(action); }

        internal static void Subscribe(IHeartbeat heartbeat) { lock (Heartbeats) if (!Heartbeats.Contains(heartbeat)) Heartbeats.Add(heartbeat); }

        internal static void Unsubscribe(IHeartbeat heartbeat) { lock (Heartbeats) Heartbeats.Remove(heartbeat); }

        private static void OnUpdate()
        {
            var now = DateTime.UtcNow;
            var dif = now - _lastUpdate;
            _lastUpdate = now;
            // Only what was queued before this frame runs now; what those callbacks queue waits for the next frame.
            for (var count = Queue.Count; count > 0 && Queue.TryDequeue(out var action); count--)
                Run(action);
            IHeartbeat[] heartbeats;
            lock (Heartbeats) heartbeats = Heartbeats.ToArray();
            foreach (var heartbeat in heartbeats)
                Run(() => heartbeat.OnHeartbeatUpdate(dif));
        }

        // A throwing callback is logged and does not hold back the others, as in BestHTTP.
        private static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }
    }
}
