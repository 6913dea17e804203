/*
 * Fills the banner text from a reason string and plays the appearance and fade timelines on a
 * single director. While enabled, it follows the table UI game state. The subscribe and
 * unsubscribe steps wait through TaskManager until TableUISystem.Instance exists. Call UpdateData
 * before StartAppearanceAnimation, since a Result state triggers the fade only once the appearance
 * has set _isActive.
 */
using System.Collections;
using Extensions.Tasks.Manager;
using Zentenex.Helper.PrefabsManager;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using TMPro;

using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.GameTable;
using GameTableUI.Systems;

namespace Assets.Scripts.GameTableUI.Components.EndGame
{
	/// <summary>
	/// Banner for why the game ended; it fades out when the table state becomes Result after the
	/// appearance animation has started.
	/// </summary>
	class EndGameReasonComponent : MonoBehaviour
	{
		[SerializeField] private PlayableDirector _mainPlayableDirector=default;
		[SerializeField] private TimelineAsset _appearingTimeline = default;
		[SerializeField] private TimelineAsset _fadeTimeline = default;
		[SerializeField] private TextMeshProUGUI _mainText = default;

		/// <summary>
		/// Set when the appearance starts and cleared when the fade starts.
		/// </summary>
		private bool _isActive;

		private void OnEnable()
		{
			TaskManager.StartTask(WaitTableUISyste((instance) =>
				{
					instance.GameState.Bind(ValidateState);
				})
			, true);
		}

		private void OnDisable()
		{
			TaskManager.StartTask(WaitTableUISyste((instance) =>
				{
					instance.GameState.DetachAction(ValidateState);
				})
			, true);
		}

		/// <summary>
		/// Yields one frame at a time until the instance is non-null, then invokes the callback
		/// once.
		/// </summary>
		private IEnumerator WaitTableUISyste(System.Action<TableUISystem> onComplete)
		{
			while (TableUISystem.Instance == null)
			{
				//yield and wait
				yield return null;
			}

			onComplete?.Invoke(TableUISystem.Instance);
		}

		private void ValidateState(UIGameState state)
		{
			// Requiring _isActive stops a repeated Result state from restarting the fade.
			if ((state == UIGameState.Result) && _isActive)
			{
				StartCoroutine(StartFadeAnimation());
			}
		}

		public void UpdateData(string reason)
		{
			// Cleared first so that a reason which matches nothing leaves no old text behind.
			_mainText.text = string.Empty;
			gameObject.SetActive(true);
			
			if (reason.ToLower() == "deuce")
			{
				_mainText.text = ResourcesService.LocalizeFormat("GAME_END_REASON_DEUCE");
			}
			else
			{
				// Splits on the space character and tests the last word, ignoring case. Example:
				// "Player1 leaved" ends in "leaved", and cutting 7 characters (" leaved") leaves
				// "Player1".
				string[] splittedReason = reason.Split(" "[0]);
				if (splittedReason[splittedReason.Length - 1].ToLower().Equals("leaved"))
				{
					_mainText.text = ResourcesService.LocalizeFormat("GAME_END_REASON_PLAYER_LEAVE", reason.Substring(0, reason.Length-7));
				}
				else
				{
					// Any other reason hides the banner.
					gameObject.SetActive(false);
				}
			}
		}

		public IEnumerator StartAppearanceAnimation()
		{
			_isActive = true;
			_mainPlayableDirector.Play(_appearingTimeline);
			while (_mainPlayableDirector.state == PlayState.Playing)
			{
				//yield and wait
				yield return null;
			}
		}

		public IEnumerator StartFadeAnimation()
		{
			// Cleared before playing, so Result updates during the fade do not start another fade.
			_isActive = false;
			_mainPlayableDirector.Play(_fadeTimeline);
			while (_mainPlayableDirector.state == PlayState.Playing)
			{
				//yield and wait
				yield return null;
			}
		}
	}
}
