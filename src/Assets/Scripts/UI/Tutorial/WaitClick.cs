/*
 * Suspends a coroutine until a given UI object is clicked, attaching a PointerClickListener when
 * none is present.
 */
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tutorial
{
	internal class WaitClick : CustomYieldInstruction
	{
		private PointerClickListener _listener;

		private bool _reloadMask;

		private bool _isClicked;

		/// <summary>
		/// The listener goes on the first Button under obj when one is found, otherwise on obj
		/// itself.
		/// </summary>
		public WaitClick(GameObject obj, bool reloadMask = true)
		{
			_reloadMask = reloadMask;
			if (obj.GetComponents<PrefabContainer>() != null)
			{
				Button button = obj.transform.GetComponentInChildren<Button>();
				if (button != null)
				{
					obj = button.gameObject;
				}
			}
			_listener = obj.GetComponent<PointerClickListener>();
			if (_listener == null)
			{
				_listener = obj.AddComponent<PointerClickListener>();
			}
			_listener.Init();
			_listener.Clicked += OnClicked;
		}

		public override bool keepWaiting
		{
			get { return !_isClicked; }
		}

		/// <summary>
		/// Runs once: it unsubscribes itself and, with reloadMask, hides a descendant named Mask of
		/// the listening object.
		/// </summary>
		private void OnClicked()
		{
			if (_reloadMask)
			{
				GameObject mask = TransformExtensions.FindChildDeep(_listener.gameObject, "Mask");
				if (mask != null)
				{
					mask.SetActive(false);
				}
			}
			_listener.Clicked -= OnClicked;
			_isClicked = true;
		}
	}
}
