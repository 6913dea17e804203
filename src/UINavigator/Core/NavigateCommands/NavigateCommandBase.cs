/*
 * Base class for navigation commands. It gives each instance a unique integer id that drives
 * Equals and GetHashCode, and it holds the target view and the completion callback. It also tracks
 * every coroutine started through StartCoroutine, so a subclass can wait on IsAllCoroutineDone
 * before it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core.Helpers.Coroutine;
using UINavigator.Core.UIViewComponents;

// ReSharper disable InconsistentNaming

namespace UINavigator.Core.NavigateCommands
{
	public abstract class NavigateCommandBase : INavigateCommand
	{
		/// <summary>
		/// The counter is shared by all commands and is incremented before use, so the first id is
		/// int.MinValue + 1.
		/// </summary>
		private static int _startGuid = int.MinValue;
		private readonly int _guid = NewGuid();
		private Type _type;
        protected Action<UIView> _onCompleted;
        List<ICoroutineWrapper> _allStartedWrapper;

        protected NavigateCommandBase(UIView view, Action<UIView> completed)
		{
			_allStartedWrapper = new List<ICoroutineWrapper>();
            View = view;
            _onCompleted = completed;
		}

		private static int NewGuid()
		{
			_startGuid++;
			return _startGuid;
		}

		public int        Guid  { get { return _guid; } }
		public CommandState State { get; protected set; }
		public UIView      View { get; private set; }
		/// <summary>
		/// The runtime type is read once and cached.
		/// </summary>
		public Type       Type  { get { return _type ?? (_type = GetType()); } }
		
		/// <summary>
		/// Equality depends only on the id, so two commands for the same view are never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			NavigateCommandBase commandBase = obj as NavigateCommandBase;
			if (commandBase == null)
			{
				return false;
			}

			return commandBase._guid == _guid;
		}

		public override int GetHashCode()
		{
			return _guid;
		}

        public abstract IEnumerator Execute();

        public abstract IEnumerator Unexecute();

        /// <summary>
        /// The coroutine runs through NavigationController.ExecuteCoroutine, and the returned
        /// wrapper is kept so its IsDone can be polled.
        /// </summary>
        protected void StartCoroutine(IEnumerator iter)
        {
            var cw = NavigationController.ExecuteCoroutine(iter);
            _allStartedWrapper.Add(cw);
        }

        /// <summary>
        /// Finished wrappers are pruned backward so RemoveAt does not skip entries; the result is
        /// also true when nothing was ever started.
        /// </summary>
        protected bool IsAllCoroutineDone()
        {
            for (int i = _allStartedWrapper.Count - 1; i >= 0; --i)
            {
                if (_allStartedWrapper[i].IsDone)
                {
                    _allStartedWrapper.RemoveAt(i);
                }
            }

            return _allStartedWrapper.Count == 0;
        }

        protected void OnCompleted()
        {
            // Does nothing when no callback was given.
            _onCompleted?.Invoke(View);
        }
    }
}
