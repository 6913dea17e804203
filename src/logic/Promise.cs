/*
 * A value is stored once by resolvePromise. then registers a continuation that runs at once if the
 * value is already there, or otherwise when it arrives. Each then returns a new promise resolved
 * with the continuation's result, which is how chains pass values along. Haxe Function listeners
 * are invoked through the haxe runtime and their result is cast to the target type.
 */
using System;
using Assets.GameMode;
using haxe.lang;
using UnityEngine;


namespace logic
{
	public class Promise<T>
	{
		private bool _isResolved;
		private T _value;
		private Action _thenCallback;

		private Promise()
		{
		}

		public Promise(Deferred<T> deferred) : this()
		{
		}

		public bool IsResolved
		{
			get { return _isResolved; }
		}

		public static Promise<R> resolve<R>(R value)
		{
			Promise<R> p = new Promise<R>();
			p.resolvePromise(value);
			return p;
		}

		public static Promise<haxe.root.Array<R>> all<R>(List<Promise<R>> promises)
		{
			Promise<haxe.root.Array<R>> currentPromise = new Promise<haxe.root.Array<R>>();
			// Results are stored by input position, so their order matches the list whatever the
			// completion order: promises finishing as 2, 0, 1 still give [r0, r1, r2].
			var result = new R[promises.Count];
			if (promises.Count == 0)
			{
				currentPromise.resolvePromise(new haxe.root.Array<R>(result));
			}

			int computedCallbacks = 0;

			for (int i = 0; i < promises.Count; i++)
			{
				// A per-iteration copy: the loop variable i is shared by all the closures and
				// would equal promises.Count by the time the callbacks run.
				int iter = i;
				Action<R> cb = (callbackResult) =>
				{
					result[iter] = callbackResult;
					computedCallbacks++;
					if (computedCallbacks == promises.Count)
					{
						currentPromise.resolvePromise(new haxe.root.Array<R>(result));
					}
				};

				promises[i].then<R>(new CallbackListener<R>(cb));
			}

			return currentPromise;
		}

		public Promise<R> then<R>(Function action)
		{
			Promise<R> p = new Promise<R>();
			_thenCallback = () =>
			{
				R actionResult = Runtime.genericCast<R>(action.__hx_invoke1_o(0, _value));
				p.resolvePromise(actionResult);
			};

			if (IsResolved)
				_thenCallback();

			return p;
		}

		/// <summary>
		/// A listener that hands back the value it got, so the chained promise keeps this type.
		/// </summary>
		public Promise<T> then(Function action)
		{
			return then<T>(action);
		}

		public Promise<R> then<R>(Func<T, R> action)
		{
			Promise<R> p = new Promise<R>();
			_thenCallback = () => p.resolvePromise(action(_value));

			if (IsResolved)
				_thenCallback();

			return p;
		}

		public void resolvePromise(T value)
		{
			// A second resolve is ignored apart from the log; the first value stays.
			if (IsResolved)
			{
				Debug.LogError("Already resolved!");
				return;
			}

			_isResolved = true;
			_value = value;

			if (_thenCallback != null)
				_thenCallback();
		}
	}
}
