/*
 * Rate-limits message sending. Sends are counted inside a time window, and reaching the configured
 * maximum locks sending for a timeout. Callers ask TrySendNextMessage before each send and drop
 * the message when it returns false.
 */
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.UI.Messages
{
    public class MessageSendCooldown
    {
        private readonly float _timeToUnlock;
        private readonly float _timeToClear;
        private readonly int _smileSendCountMax;
        
        private float _nextUnlock;
        private float _nextClear;
        private int _countSendSmiles;

        public MessageSendCooldown(JToken config)
        {
            // With no config there is no lockout and no counting window, and the maximum is
            // int.MaxValue.
            if (config == null)
            {
                _timeToUnlock = 0;
                _timeToClear = 0;
                _smileSendCountMax = int.MaxValue;
            }
            else
            {
                // Config values are in milliseconds and are converted to seconds to match
                // Time.unscaledTime.
                _timeToUnlock = config["timeout"].ToInt() / 1000f;
                _timeToClear = config["countingTime"].ToInt() / 1000f;
                _smileSendCountMax = config["maxSmiles"].ToInt();
            }
        }
        
        public bool TrySendNextMessage()
        {
            var currentTime = Time.unscaledTime;

            if (currentTime < _nextUnlock)
            {
                return false;
            }

            // An expired window starts a new one, counting this send as the first.
            if (currentTime > _nextClear)
            {
                _countSendSmiles = 1;
                _nextClear = currentTime + _timeToClear;
                return true;
            }

            _countSendSmiles++;

            // Example with maxSmiles 3: in one window the first two calls return true, and the
            // third makes the count 3, returns false and starts the lockout.
            var res = _countSendSmiles < _smileSendCountMax;
            if (!res)
            {
                // Zeroing _nextClear makes the first call after the lockout open a fresh window
                // with the count reset to 1.
                _nextClear = 0;
                _nextUnlock = currentTime + _timeToUnlock;
            }
            return res;
        }
    }
}
