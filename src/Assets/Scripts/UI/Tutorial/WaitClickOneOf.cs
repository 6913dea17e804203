/*
 * Suspends a coroutine until any one of several UI objects is clicked, using one
 * PointerClickListener per object in the same way as WaitClick.
 */
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tutorial
{
	internal class WaitClickOneOf : CustomYieldInstruction
	{
		private List<PointerClickListener> _listeners;

		private bool _reloadMask;

		private List<bool> _isClickedCollection;

		public WaitClickOneOf(List<GameObject> objects, bool reloadMask = true)
		{
			_reloadMask = reloadMask;
			_listeners = new List<PointerClickListener>();
			_isClickedCollection = new List<bool>();
			// An empty list adds no flags, so keepWaiting is false at once.
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject obj = objects[i];
				GameObject target = obj;
				if (obj.GetComponents<PrefabContainer>() != null)
				{
					Button button = obj.transform.GetComponentInChildren<Button>();
					if (button != null)
					{
						target = button.gameObject;
					}
				}
				PointerClickListener listener = target.GetComponent<PointerClickListener>();
				if (listener == null)
				{
					listener = target.AddComponent<PointerClickListener>();
				}
				_listeners.Add(listener);
				// Index i matches the list position because exactly one listener and one flag are
				// added per object.
				_listeners[i].Init();
				_listeners[i].Clicked += OnClicked;
				_isClickedCollection.Add(false);
			}
		}

		public override bool keepWaiting
		{
			get
			{
				foreach (bool isClicked in _isClickedCollection)
				{
					if (!isClicked)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// All listeners share this handler, which cannot tell which one fired. It marks every
		/// flag, unsubscribes every listener and, with reloadMask, hides each object's Mask child,
		/// so one click ends the wait.
		/// </summary>
		private void OnClicked()
		{
			for (int i = 0; i < _listeners.Count; i++)
			{
				if (_reloadMask)
				{
					GameObject mask = TransformExtensions.FindChildDeep(_listeners[i].gameObject, "Mask");
					if (mask != null)
					{
						mask.SetActive(false);
					}
				}
				_listeners[i].Clicked -= OnClicked;
				_isClickedCollection[i] = true;
			}
		}
	}
}
