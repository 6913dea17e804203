using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    /// <summary>
    /// Result of a request answered with "success" and, on failure, a short "error" code.
    /// </summary>
    internal class CompleteEventArgs : EventArgs
    {
        public CompleteEventArgs(Response response)
        {
            var data = response.Data;

            IsSuccess = data.ContainsKey("success") && (bool)data["success"];
            if (data.ContainsKey("error")) ErrorShortMessage = data["error"].ToString();
        }

        public bool IsSuccess { get; private set; }
        public string ErrorShortMessage { get; private set; }
    }
}
