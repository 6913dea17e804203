/*
 * Wraps a dictionary of JSON arrays keyed by string; when it is built with no argument, Configs is
 * null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.EventArguments
{
    internal class LoadConfigEventArgs : EventArgs
    {
        public LoadConfigEventArgs(Dictionary<string, JArray> configs = null)
        {
            Configs = configs;
        }

        public Dictionary<string, JArray> Configs { get; private set; }
    }
}
