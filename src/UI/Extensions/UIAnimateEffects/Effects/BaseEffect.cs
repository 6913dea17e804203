/*
 * Base for UI animation effects driven by EffectsBehaviour. Run marks the effect running and
 * raises the beginning event, and the behaviour then calls Update and LateUpdate each frame while
 * IsRun is true. A subclass ends the run through CallCompleted, or a caller through CallCanceled.
 * Each phase has a serializable UnityEvent that passes the effect to its listeners.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

namespace UI.Extensions.UIAnimateEffects.Effects
{
	[Serializable]
    public abstract class BaseEffect
    {
		#region private variables
		[SerializeField] private BaseEffectEvent _canceled;
		[SerializeField] private BaseEffectEvent _completed;
		[SerializeField] private BaseEffectEvent _beginning;

		/// <summary>
		/// Set only by the constructor, and IsNull reports its inverse, so an instance whose flag
		/// is false reads as null.
		/// </summary>
		[SerializeField]
		private bool _isInit;
		#endregion

		/// <summary>
		/// Creates the three events so listeners can be added at once. removeOnComplite tells
		/// EffectsBehaviour whether to drop the effect once it stops running.
		/// </summary>
		protected BaseEffect(bool removeOnComplite)
		{
			RemoveOnComplete = removeOnComplite;

			this._isInit = true;

			if (_canceled == null)
				_canceled = new BaseEffectEvent();

			if (_completed == null)
				_completed = new BaseEffectEvent();

			if (_beginning == null)
				_beginning = new BaseEffectEvent();
		}

		public bool IsRun { get; private set; }
		public bool RemoveOnComplete { get; set; }

		public bool IsNull => !this._isInit;

		public virtual void Run()
		{
			CallRun();
		}

		public abstract void Update(float time);

		public abstract void LateUpdate(float time);

		#region event mamaganer
		public enum EventsType
		{
			OnCanceled,
			OnCompleted,
			OnBeginning
		}

		/// <summary>
		/// An enum value outside the three members throws NotImplementedException.
		/// </summary>
		private BaseEffectEvent GetEvent(EventsType type)
		{
			switch (type)
			{
				case EventsType.OnCanceled:
					return this._canceled;

				case EventsType.OnCompleted:
					return this._completed;

				case EventsType.OnBeginning:
					return this._beginning;

				default:
					throw new NotImplementedException();
			}
		}
		public void AddListener(EventsType type, UnityAction<BaseEffect> action)
		{
			var eventGroup = this.GetEvent(type);
			if (eventGroup != null)
			{
				eventGroup.AddListener(action);
			}
		}

		public void RemoveListener(EventsType type, UnityAction<BaseEffect> action)
		{
			var eventGroup = this.GetEvent(type);
			if (eventGroup != null)
			{
				eventGroup.RemoveListener(action);
			}
		}
		#endregion

		protected virtual void CallRun()
		{
			this.IsRun = true;

			if (this._beginning != null)
			{
				this._beginning.Invoke(this);
			}
		}

		protected virtual void CallCompleted()
		{
			this.IsRun = false;

			if (this._completed != null)
			{
				_completed.Invoke(this);
			}
		}

		/// <summary>
		/// Public, unlike the other two, so callers can stop an effect. Clearing IsRun stops the
		/// frame calls and lets a RemoveOnComplete effect be removed on the next pass.
		/// </summary>
		public virtual void CallCanceled()
		{
			this.IsRun = false;

			if (this._canceled != null)
			{
				this._canceled.Invoke(this);
			}
		}

		[Serializable]
		public class BaseEffectEvent : UnityEvent<BaseEffect>
		{
		}
	}
}
