/*
 * Base for navigator views: it closes on Escape when it is the current, shown view, optionally
 * locks the lobby no-connection message while visible, and returns itself to the pool on Remove. A
 * one-off Closed callback set through SetClosedAction is passed to NavigationController.Hide on
 * close and then cleared.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.LobbyUI;
using Assets.Scripts.UI.Views.UIPool;
using System;
using System.Collections;
using Scripts;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared
{
	public class BaseUIView : UIView
	{
		[SerializeField]
		private bool _lockShowNoConnectionMessage;

		public Action<UIView> Closed { get; private set; }
		/// <summary>
		/// Set by Close and cleared by Show, so Escape closes a view at most once per showing.
		/// </summary>
		protected bool _isAlreadyClosed;

		protected virtual void OnSharedUISceneChangedActive(bool active)
		{
			this.enabled = active;
		}

		protected virtual void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape)
				&& ViewState == State.Shown
				&& BackButtonController.CanBack
				&& NavigationController.IsInitialized
				&& NavigationController.Instance.CurrentView != null
				&& NavigationController.Instance.CurrentView.MapName == MapName
				&& !_isAlreadyClosed)
			{
				Close();
				return;
			}
		}

		public override IEnumerator Show()
		{
			if (_lockShowNoConnectionMessage)
			{
				LobbyNoConnectionsController.Lock(
					MapName,
					true);
			}
			_isAlreadyClosed = false;
			return base.Show();
		}

		protected override IEnumerator LoadData()
		{
			yield break;
		}

		public override IEnumerator Hide()
		{
			if (_lockShowNoConnectionMessage)
			{
				LobbyNoConnectionsController.Lock(
					MapName,
					false);
			}
			return base.Hide();
		}

		/// <summary>
		/// Only for UIView show func.
		/// </summary>
		public void SetClosedAction(Action<UIView> closedAction)
		{
			// Throws only when replacing an existing callback with another one; passing null
			// clears it.
			if (Closed != null && closedAction != null)
			{
				throw new Exception("Closed action already set");
			}
			Closed = closedAction;
		}

		public override IEnumerator Remove()
		{
			// Plays the hide animation only if the view is still shown, then releases the lock and
			// returns the view to the pool unless it has been destroyed.
			if (ViewState == State.Shown)
			{
				yield return StartHideAimation();
			}
			ViewState = State.Initialized;

			if (_lockShowNoConnectionMessage)
			{
				LobbyNoConnectionsController.Lock(MapName, false);
			}

			if (!this.IsDestroy())
			{
				UINavigatorData.ReturnToPool(this);
			}
		}

		/// <summary>
		/// Use for close window
		/// </summary>
		protected virtual void Close()
		{
			_isAlreadyClosed = true;
			NavigationController.Instance.Hide(MapName, Closed);
			Closed = null;
		}
	}
}
