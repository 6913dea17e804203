/*
 * Personality of the default bot: it uses the factory's avatar key, waits one to three seconds
 * before each turn, and its setup does no work.
 */
using System.Collections;
using model;
using UnityEngine;

namespace Assets.AI.Durak.Personality
{
	public class DashaBot : BasePersonality
	{
		protected override string AvatarKey { get { return BotFactory.AvatarKey; } }
		protected override string NameBot { get { return "BOT_PERSONALITY_NAME_BOT_DASHA"; } }
		
		protected override Vector2 DeltaGenerateTurn { get { return new Vector2(1f, 3f); } }

		protected override IEnumerator InitCoroutine(Player player)
		{
			if (_isInit)
			{
				yield break;
			}
		}
	}
}
