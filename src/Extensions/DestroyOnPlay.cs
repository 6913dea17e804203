/*
 * Removes its GameObject once the game is playing, checking on Awake, OnEnable and each focus
 * change; in edit mode the object stays.
 */
using UnityEngine;

namespace Extensions
{
	/// <summary>
	/// Destroys on play.
	/// </summary>
	[ExecuteInEditMode]
	public class DestroyOnPlay : MonoBehaviour
	{
		private bool NeedDestroy
		{
			get
			{
				return true;
			}
		}

		private void Awake()
		{
			Destroy ();
		}
		
		private void OnEnable()
		{
			Destroy ();
		}

		private void OnApplicationFocus(bool focus)
		{
			Destroy ();
		}
		
		private void Destroy()
		{
			if (NeedDestroy) {
				// If Destroy throws, DestroyImmediate is used with asset destruction allowed.
				try {
					if (Application.isPlaying) {
						Destroy (gameObject);
					}
				} catch {
					DestroyImmediate (gameObject, true);
				}
			}
		}
	}
}
