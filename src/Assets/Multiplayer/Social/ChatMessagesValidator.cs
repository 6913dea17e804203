/*
 * Checks whether the locally held chat data is still current and reports the outcome through a
 * callback as (success, wasDataChanged). It first requests a mutation hash from the server. If
 * that hash differs from the hash stored in SocialModel, it requests the chat history. Server
 * replies arrive through handlers that Start registers on SocialModel and OnDestroy removes.
 * Update polls per-request deadlines, retrying until an attempt limit is reached and then
 * reporting failure. A deadline of float.MaxValue means no request of that kind is outstanding.
 */
using System.Collections;
using Assets.Multiplayer.EventArguments.Social;
using Extensions;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;

using UnityEngine;

namespace Assets.Multiplayer.Social
{
    internal class ChatMessagesValidator:MonoBehaviour
    {
        /// <summary>
        /// Seconds to wait for a reply before Update retries, measured on unscaled time so a paused
        /// game still times out.
        /// </summary>
        private const float TimeoutSec = 1f;
        /// <summary>
        /// With six attempts, the first LoadHash sets the count to 1. Each expiry re-requests until
        /// the count reaches 6, and the next expiry reports failure, so at most six hash requests
        /// are sent.
        /// </summary>
        private const int LoadHashAttemptsCount = 6;
        private const int LoadChatHistoryAttemptsCount = 3;

        private int _loadHashAttempts;
        private int _loadChatHistoryAttempts;
        private Coroutine _loadHashCoroutine;
        private System.Action<bool, bool> _callback;
        private string _chatId;

        /// <summary>
        /// When set, any hash reply is handled even though no hash request was made; it stays set
        /// until ResetVars runs again.
        /// </summary>
        private bool _isLazy;

        /// <summary>
        /// Deadline in Time.unscaledTime for the pending hash reply, or float.MaxValue when not
        /// waiting.
        /// </summary>
        private float _receiveHashMaxTime = float.MaxValue;
        private float _receiveChatHistoryMaxTime = float.MaxValue;

        /// <summary>
        /// Clears any earlier run, then requests the hash after a short delay through a coroutine.
        /// </summary>
        public void Validate(string chatId, System.Action<bool,bool> callback)
        {
            Debug.Log("Messages - Validate()");
            ResetVars();
            _callback = callback;

            _chatId = chatId;
            _loadHashCoroutine = StartCoroutine(LoadHashAsync());
        }

        /// <summary>
        /// Sends no request itself; it only arms the hash handler so that the next hash reply from
        /// elsewhere drives validation.
        /// </summary>
        public void LazyValidate(string chatId, System.Action<bool, bool> callback)
        {
            Debug.Log("Messages - LazyValidate()");
            ResetVars();
            _callback = callback;
            _chatId = chatId;
            _isLazy = true;
        }

        private void Start()
        {
            InstanceBase<SocialModel>.Execute(() =>
            {
                InstanceBase<SocialModel>.Instance.AddCallback("GetMutationId", ReceiveHashCallback);
                InstanceBase<SocialModel>.Instance.AddCallback("ChatHistory", ReceiveChatHistoryCallback);
            });
        }

        private void Update()
        {
            // Retries once the deadline has passed; after the limit it reports failure and stops
            // waiting, so the failure is reported only once.
            if (_receiveHashMaxTime < Time.unscaledTime)
            {
                if (_loadHashAttempts < LoadHashAttemptsCount)
                {
                    LoadHash();
                }
                else
                {
                    FinishValidation(false, false);

                    _receiveHashMaxTime = float.MaxValue;
                }
            }

            // Same retry-or-fail rule for the history request, with its own smaller limit.
            if (_receiveChatHistoryMaxTime < Time.unscaledTime)
            {
                if (_loadChatHistoryAttempts < LoadChatHistoryAttemptsCount)
                {
                    LoadChatHistory();
                }
                else
                {
                    FinishValidation(false, false);

                    _receiveChatHistoryMaxTime = float.MaxValue;
                }
            }
        }

        void OnDestroy()
        {
            if (InstanceBase<SocialModel>.IsInitialized)
            {
                InstanceBase<SocialModel>.Instance.RemoveCallback("GetMutationId", ReceiveHashCallback);
                InstanceBase<SocialModel>.Instance.RemoveCallback("ChatHistory", ReceiveChatHistoryCallback);
            }
        }

        private IEnumerator LoadHashAsync()
        {
            Debug.Log("Messages - LoadHashAsync()");
            yield return TaskHelper.WaitTime(0.1f);
            LoadHash();
        }

        /// <summary>
        /// Replies are ignored unless a hash request is pending or lazy mode is on, so stray
        /// replies from other callers do nothing.
        /// </summary>
        private void ReceiveHashCallback(System.EventArgs obj)
        {
            if (AreWaitingForHash())
            {
                Debug.Log("Messages - ReceiveHashCallback() && AreWaitingForHash()");

                var eventArgs = (SocialGetHashEventArgs)obj;
                if (eventArgs.IsSuccess)
                {

                    // A differing hash means the stored messages are stale, so the history is
                    // fetched. An equal hash finishes successfully with no data change.
                    if (eventArgs.Hash != InstanceBase<SocialModel>.Instance.DataHash)
                    {
                        LoadChatHistory();
                    }
                    else
                    {
                        FinishValidation(true, false);
                    }
                    _receiveHashMaxTime = float.MaxValue;
                }
                else
                {
                    // A failed reply does not count as an attempt; it only schedules Update to
                    // call LoadHash again after the timeout, and that call increments the count.
                    _receiveHashMaxTime = Time.unscaledTime + TimeoutSec;
                }
            }
        }

        private void ReceiveChatHistoryCallback(System.EventArgs obj)
        {
            if (AreWaitingForChatHistory())
            {
                Debug.Log("Messages - ReceiveChatHistoryCallback() && AreWaitingForChatHistory()");

                var eventArgs = (SocialChatHistoryEventArgs)obj;
                if (eventArgs.IsSuccess)
                {

                    // The deadline is cleared before reporting, so Update cannot later report a
                    // failure for the same request.
                    _receiveChatHistoryMaxTime = float.MaxValue;
                    FinishValidation(true, true);
                }
                else
                {
                    _receiveChatHistoryMaxTime = Time.unscaledTime + TimeoutSec;
                }
            }
        }

        private void LoadHash()
        {
            Debug.Log("Messages - LoadHash()");

            InstanceBase<MultiplayerController>.Instance.GetMutationId();
            _receiveHashMaxTime = Time.unscaledTime + TimeoutSec;
            _loadHashAttempts++;
        }

        private void LoadChatHistory()
        {
            Debug.Log("Messages - LoadChatHistory()");

            // Requests page 0 of this chat; the reply comes back through the "ChatHistory"
            // handler.
            InstanceBase<MultiplayerController>.Instance.GetChatHistory(_chatId, 0);
            _receiveChatHistoryMaxTime = Time.unscaledTime + TimeoutSec;
            _loadChatHistoryAttempts++;
        }
		     

        private bool AreWaitingForHash()
        {
            return _receiveHashMaxTime != float.MaxValue
                || _isLazy;
        }

        private bool AreWaitingForChatHistory()
        {
            return _receiveChatHistoryMaxTime != float.MaxValue;
        }

        private void ResetVars()
        {
            Debug.Log("Messages - Reset()");

            _loadHashAttempts = 0;
            _loadChatHistoryAttempts = 0;
            _receiveHashMaxTime = float.MaxValue;
            _receiveChatHistoryMaxTime = float.MaxValue;
            _isLazy = false;
            // Stops a delayed hash request from an earlier Validate call so that it cannot fire
            // into this run.
            if (_loadHashCoroutine != null) StopCoroutine(_loadHashCoroutine);
        }

        private void FinishValidation(bool success, bool wasDataChanged)
        {
            Debug.Log("Messages - FinishValidation: " + success);

            // With no callback set, the result is only logged.
            if (_callback != null)
                _callback(success, wasDataChanged);
        }
    }
}
