/*
 * Runs a two-step reset through static state. Reset only records the request; the next Update
 * calls ResetGameState, which stamps the start time, clears controller data for DataAndTable and
 * raises NeedToReset. The Update after that does the cleanup for the current game mode, stamps the
 * end time and lowers the flag. Other systems therefore see NeedToReset from one Update of this
 * component to the next. GetDataInfo reports both timestamps, which are null before the first
 * reset, and the last reset type.
 */
using System;
using Assets.Multiplayer.Social;
using Assets.GameMode;
using Assets.Multiplayer;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace GameTableCore.Systems
{
	class ResetGameSystem : MonoBehaviour
	{
		public enum ResetType
		{
			DataAndTable,
			Table
		}

		public static bool NeedToReset { get; private set; }

		private static ResetType _resetType;

		private static bool _isReadyToReset;

		private static string _lastTimeResetBegin;
		private static string _lastTimeResetEnded;

		public static void Reset(ResetType resetType)
		{
			_isReadyToReset = true;
			_resetType = resetType;
		}

		public static JObject GetDataInfo()
		{
			return new JObject()
			{
				{"lastTimeResetBegin", _lastTimeResetBegin},
				{"lastTimeResetEnded", _lastTimeResetEnded},
				{"resetType", _resetType.ToString()},
			};
		}

		private void Update()
		{
			if (NeedToReset)
			{
				switch (GameLogicSelector.GameMode)
				{
					case GameModeType.Multiplayer:
						if (_resetType == ResetType.DataAndTable)
						{
							MultiplayerModel.Instance.ChangeDataReceivingState(false);
							if (SocialModel.IsInitialized)
							{
								SocialModel.Instance.ClearInvitesToTableStatuses();
							}
						}

						break;
					case GameModeType.Singleplayer:
						GameLogicSelector.Controller.SetCreateActionsAvailability(false);
						break;
				}


				_lastTimeResetEnded = DateTime.Now.ToString("HH:mm:ss.fff");
				NeedToReset = false;
			}

			if (_isReadyToReset)
			{
				ResetGameState();
				return;
			}
		}

		private void ResetGameState()
		{
			_lastTimeResetBegin = DateTime.Now.ToString("HH:mm:ss.fff");
			NeedToReset = true;

			if (_resetType == ResetType.DataAndTable)
				GameLogicSelector.Controller.Clear();
			_isReadyToReset = false;
		}
	}
}
