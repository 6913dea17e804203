/*
 * Base for bot personalities that pace turns: GenerateNextTurn fixes a due time, and TurnComplite
 * clears it so that the next call draws a new one. Init restarts the subclass setup coroutine,
 * stopping any running one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using model;

namespace Assets.AI.Durak.Personality
{
	public abstract class BasePersonality
	{
		private Coroutine _coroutine;

		protected bool _isInit;

		protected abstract string AvatarKey { get; }
		protected abstract string NameBot { get; }
		
		protected abstract Vector2 DeltaGenerateTurn { get; }

		public bool IsGenerateNextTurn { get; private set; }

		public float TimeTurn { get; private set; }

		public BasePersonality Clone()
		{
			return (BasePersonality)MemberwiseClone();
		}

		public void GenerateNextTurn()
		{
			IsGenerateNextTurn = true;
			// Example: with a range of (1, 3) at Time.time 10, the turn becomes due between 11 and
			// 13 seconds.
			TimeTurn = Time.time + Random.Range(DeltaGenerateTurn.x, DeltaGenerateTurn.y);
		}

		public void TurnComplite()
		{
			IsGenerateNextTurn = false;
		}

		protected void SetAvatarAndName()
		{
		}

		protected abstract IEnumerator InitCoroutine(Player player);

		public void Init(Player player)
		{
			if (_coroutine != null)
			{
				Dispatcher.TryStopCoroutine(_coroutine);
				_coroutine = null;
				_isInit = false;
			}
			_coroutine = Dispatcher.TryStartCoroutine(InitCoroutine(player));
		}
	}
}
