/*
 * Personality that takes its name from the stored player name, has no avatar key, spaces turns one
 * to three seconds apart, and has a setup coroutine that only yields once.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using model;
using UnityEngine;

namespace Assets.AI.Durak.Personality
{
    public class TestAiForUser : BasePersonality
    {
	    private readonly Vector2 _timeStep = new Vector2(1.0f, 3.0f);
        
        protected override string AvatarKey { get { return null; } }
        protected override string NameBot { get { return PlayerDataStorage.PlayerName; } }

	    protected override Vector2 DeltaGenerateTurn { get { return _timeStep; } }

        protected override IEnumerator InitCoroutine(Player player)
        {
	        yield return null;
        }
    }
}
