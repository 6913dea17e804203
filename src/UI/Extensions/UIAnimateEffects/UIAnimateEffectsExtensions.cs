/*
 * Attaches an effect to a GameObject's EffectsBehaviour, adding that component first when it is
 * absent. The Component overload forwards to its GameObject.
 */
using UI.Extensions.UIAnimateEffects.Effects;
using UnityEngine;

namespace UI.Extensions.UIAnimateEffects
{
	public static class UIAnimateEffectsExtensions
	{
		public static void AddEffect(this GameObject go, BaseEffect effect)
		{
			var behaviour = go.GetComponent<EffectsBehaviour>();
			if (behaviour == null)
				behaviour = go.AddComponent<EffectsBehaviour>();

			behaviour.AddEffect(effect);
		}

		public static void AddEffect(this Component component, BaseEffect effect)
		{
			component.gameObject.AddEffect(effect);
		}
	}
}
