/*
 * Extracts the list of SwitchAccountInfo entries stored under a Response's "accounts" key.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.Service;
using Assets.Scripts.Authentication;

namespace Assets.Multiplayer.EventArguments
{
    internal class SwitchAccountEventArgs : EventArgs
    {
        public SwitchAccountEventArgs(Response response)
        {
            // Accounts is null when the key is missing or when its value is not a
            // List<SwitchAccountInfo>.
            if (response.Data.ContainsKey("accounts")) {
                Accounts = response.Data["accounts"] as List<SwitchAccountInfo>;
            }
        }

        public List<SwitchAccountInfo> Accounts { get; private set; }
    }
}
