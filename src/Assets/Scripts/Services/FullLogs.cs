/*
 * Reports an error both remotely and locally: the key and message go to RemoteLogger's LogMessage
 * through a callback handed to InstanceBase<RemoteLogger>.Execute, and are then written to the
 * Unity console as "key: message".
 */
using Assets.Scripts.Logs;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.Services
{
    public static class FullLogs
    {
        public static void LogError(string errorKey, string errorMessage)
        {
            InstanceBase<RemoteLogger>.Execute(() =>
            {
                InstanceBase<RemoteLogger>.Instance.LogMessage(errorKey, errorMessage, null);
            });

            Debug.LogError($"{errorKey}: {errorMessage}");
        }
    }
}
