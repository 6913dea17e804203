/*
 * Marks its GameObject static one frame after Start begins, by yielding once in a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Extensions
{
	public class ToStaticInNextFrame : MonoBehaviour
	{
		IEnumerator Start()
		{
			yield return null;

			this.gameObject.isStatic = true;
		}
	}
}
