/*
 * Keeps the commands that can be cancelled and cancels them by runtime type and view map name.
 */
using System;
using System.Collections.Generic;

namespace UINavigator.Core.NavigateCommands.Cancel
{
    /// <summary>
    /// The observer is needed to cancel the navigation command.
    /// </summary>
    internal static class CancellationObservable
	{
		private static List<ICancellable> _observers;

		static CancellationObservable()
		{
			_observers = new List<ICancellable>();
		}

		public static void Add(ICancellable observer)
		{
			_observers.Add(observer);
		}

		public static void Remove(ICancellable observer)
		{
			_observers.Remove(observer);
		}

		public static void Cancel(Type commandType, string viewMapName)
		{
			// Walking backward lets an observer remove itself during Cancel without the loop
			// skipping the next entry.
			for (int i = _observers.Count - 1; i >= 0; i--)
			{
				ICancellable command = _observers[i];
				// Matching is on the exact runtime type, so instances of subclasses of commandType
				// are not cancelled.
				if (command.GetType() == commandType)
				{
					command.Cancel(viewMapName);
				}
			}
		}
	}
}
