/*
 * Checks whether cached social data still matches the server. It requests a mutation id, compares
 * it with a stored hash, and falls back to a full social-info request when the two differ.
 * Validate starts with the hash step after a short delay, while ForceValidate goes straight to the
 * full-info request. Each request sets a one-second deadline field that Update polls, resending
 * until six attempts are used and then reporting failure. Replies arrive through callbacks
 * registered with SocialModel in Start, and the result reaches the caller through the single
 * stored callback.
 */
using System;
using System.Collections;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Scripts.Logs;
using Assets.Scripts.Services;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Multiplayer.Social
{
	internal class SocialDataValidator: MonoBehaviour
	{
		private const float TimeoutSec = 1f;

		private const int LoadHashAttemptsCount = 6;
		private const int LoadFullInfoAttemptsCount = 6;

		private string _currentHash;
		
		private int _loadHashAttempts;
		private int _loadFullInfoAttempts;
		
		/// <summary>
		/// float.MaxValue means no request is outstanding; any other value is the unscaled time
		/// after which Update either resends or gives up.
		/// </summary>
		private float _receiveHashMaxTime = float.MaxValue;
		private float _receiveFullInfoMaxTime = float.MaxValue;
		
		private Coroutine _loadHashCoroutine;
		
		private Action<bool> _callback;

		public void Validate(string currentDataHash, Action<bool> callback)
		{
			ResetVars();

			_currentHash = currentDataHash;
			_callback = callback;

			_loadHashCoroutine = StartCoroutine(LoadHashAsync());
		}

		public void ForceValidate(Action<bool> callback)
		{
			ResetVars();
			
			_callback = callback;
			
			LoadSocialFullInfo();
		}

		private void Start()
		{
			SocialModel.Execute(() =>
			{
				SocialModel.Instance.AddCallback("GetMutationId", ReceiveHashCallback);
				SocialModel.Instance.AddCallback("GetSocialInfo", ReceiveFullInfoCallback);
			});
		}

		private void Update()
		{
			// Example: an unanswered hash request is sent at about 0.1 s and resent at roughly
			// 1.1, 2.1, 3.1, 4.1 and 5.1 s. With all six attempts used, failure is reported near
			// 6.1 s.
			if (_receiveHashMaxTime < Time.unscaledTime)
			{
				if (_loadHashAttempts < LoadHashAttemptsCount)
                {
                    LoadHash();
                }
                else
                {
	                FinishValidation(false);
	                _receiveHashMaxTime = float.MaxValue;
                }
			}

			if (_receiveFullInfoMaxTime < Time.unscaledTime)
			{
				if (_loadFullInfoAttempts < LoadFullInfoAttemptsCount)
				{
					LoadSocialFullInfo();
				}
				else
				{
					FinishValidation(false);
					_receiveFullInfoMaxTime = float.MaxValue;
				}
			}
		}

		private void OnDestroy()
		{
			if (SocialModel.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("GetMutationId", ReceiveHashCallback);
				SocialModel.Instance.RemoveCallback("GetSocialInfo", ReceiveFullInfoCallback);
			}
		}

		private IEnumerator LoadHashAsync()
		{
			yield return TaskHelper.WaitTime(0.1f);
			LoadHash();
		}

		private void ReceiveHashCallback(EventArgs obj)
		{
			// Replies that arrive while no hash request is pending are ignored, so a late reply
			// after a result has been reached does nothing.
			if (AreWaitingForHash())
			{
				var e = (SocialGetHashEventArgs) obj;
				if (e.IsSuccess)
				{
					if (e.Hash != _currentHash)
						LoadSocialFullInfo();
					else
						FinishValidation(true);

					_receiveHashMaxTime = float.MaxValue;
				}
				else
				{
					// A failed reply neither resends nor counts an attempt; it only pushes the
					// deadline one second out, and Update resends once that passes.
					_receiveHashMaxTime = Time.unscaledTime + TimeoutSec;
				}
			}
		}

		private void ReceiveFullInfoCallback(EventArgs obj)
		{
			if (AreWaitingForFullInfo())
			{
				var e = (SocialFullInfoEventArgs) obj;
				if (e.IsSuccess)
				{
					_receiveFullInfoMaxTime = float.MaxValue;
					FinishValidation(true);
				}
				else
				{
                    _receiveFullInfoMaxTime = Time.unscaledTime + TimeoutSec;
                }
			}
		}

		private void LoadHash()
		{
			MultiplayerController.Instance.GetMutationId();
			_receiveHashMaxTime = Time.unscaledTime + TimeoutSec;
			_loadHashAttempts++;
		}

		private void LoadSocialFullInfo()
		{
			MultiplayerController.Instance.GetSocialInfo();
			_receiveFullInfoMaxTime = Time.unscaledTime + TimeoutSec;
			_loadFullInfoAttempts++;
		}

		private bool AreWaitingForHash()
		{
			return _receiveHashMaxTime != float.MaxValue;
		}

		private bool AreWaitingForFullInfo()
		{
			return _receiveFullInfoMaxTime != float.MaxValue;
		}

		private void ResetVars()
		{
			_loadHashAttempts = 0;
			_loadFullInfoAttempts = 0;

			_receiveHashMaxTime = float.MaxValue;
			_receiveFullInfoMaxTime = float.MaxValue;
			
			// Stopping the pending coroutine keeps an earlier Validate call from sending its
			// delayed hash request after validation has been restarted.
			if (_loadHashCoroutine != null)
				StopCoroutine(_loadHashCoroutine);
		}

		private void FinishValidation(bool success)
		{
			Debug.Log("Finish Social Data Validation: " + success);
			_callback?.Invoke(success);
		}
	}
}
