/*
 * Ping outcome statuses, and a ping interface whose Ping returns nothing and delivers each result
 * through the OnGetPing event.
 */
using System.Net.NetworkInformation;
using System;
using UnityEngine;

namespace Assets.Multiplayer.ConnectionTest
{
    public enum ConnectionTestStatus
    {
        Success,
        Timeout,
        Fail
    }

    public interface IConnectionTest
    {
        event Action<ConnectionTestResult> OnGetPing;
        void Ping(string ip, float timeoutSec);
    }
}
