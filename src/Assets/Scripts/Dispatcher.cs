using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Extensions.Tasks;
using Extensions.Tasks.Manager;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Assets.Scripts {
#if UNITY_EDITOR
	[ExecuteInEditMode]
#endif
	[AddComponentMenu("Assets.Scripts/Dispatcher")]
	public class Dispatcher : MonoBehaviour
	{
		#region Extensions

			public enum TypeDeferredInvoke
			{
				WaitEndFrame	= 0,		
				NextFrame		= 1
			}
			
			private static readonly Dictionary<TypeDeferredInvoke, YieldInstruction> _deferredInvokeYieldInstructions = new Dictionary<TypeDeferredInvoke, YieldInstruction>()
			{
				{TypeDeferredInvoke.WaitEndFrame, new WaitForEndOfFrame()},
				{TypeDeferredInvoke.NextFrame, null}
			};
			
			private static readonly Dictionary<TypeDeferredInvoke, Queue<System.Action>> _deferredInvokeQueue = new Dictionary<TypeDeferredInvoke, Queue<System.Action>>();
			private static ITask[] _deferredInvokes = null;
			

			static Dispatcher()
			{
				_lockObject = new object();
				_actions = new Queue<Action>();

				InstanceBase<TaskManager>.Execute(() =>
				{
					if (_deferredInvokes == null)
					{
						_deferredInvokes = new ITask[_deferredInvokeYieldInstructions.Count];

						var i = 0;

						foreach (var pair in _deferredInvokeYieldInstructions)
						{
							_deferredInvokes[i++] = new TaskCoroutineArgs<TypeDeferredInvoke>(pair.Key, DeferredInvokeCorutine).Start();
						}
					}
				});
			}

		#endregion

		static private Dispatcher                 _instance;
		static private bool                       _isInstanceExists = false;
		static private Thread                     _mainThread;
		static private readonly object            _lockObject;
		static private readonly Queue<Action>     _actions;

		#region IsInit
		/// <summary>
		/// Check is init dispatcher.
		/// </summary>
		/// <returns></returns>
		public static bool IsInit
		{
			get
			{
				return _instance != null && _isInstanceExists;
			}
		}
		#endregion

		public static bool isMainThread
		{
			get{ return Thread.CurrentThread == _mainThread; }
		}
		
		#region InvokeAsync

		/// <summary>
		/// Run the action in a dispatcher and do not wait for execution.
		/// </summary>
		/// <param name="action">Action.</param>
		public static void InvokeAsync(Action action)
		{
			if(!_isInstanceExists)
			{
				lock ( _lockObject ) {
					_actions.Enqueue( action );
				}
				SyrinoLogger.Log("No Dispatcher exists in the scene. Actions add to queue!");
				return;
			}
			
			lock ( _lockObject ) {
				if( isMainThread ) {
					action.Invoke();
				} else {
					_actions.Enqueue( action );
				}
			}
		}
		#endregion

		#region Invoke
		/// <summary>
		/// Run the action in a dispatcher and wait for execution.
		/// </summary>
		/// <param name="action">Action.</param>
		public static void Invoke(Action action)
		{
			if(!_isInstanceExists)
			{
				lock ( _lockObject ) {
					if (action != null) {
						_actions.Enqueue(action);
					}
				}
				SyrinoLogger.Log("No Dispatcher exists in the scene. Actions add to queue!");
				return;
			}
			
			var hasRun = false;
			
			InvokeAsync(() =>
			{
				if(action != null)
				{
					action();
				}
				
                hasRun = true;
			});
			
			while(!hasRun)
			{
				Thread.Sleep(1);
			}
		}

		
		private static Queue<System.Action> GetQueueActions(TypeDeferredInvoke type)
		{
			if (!_deferredInvokeQueue.ContainsKey(type))
			{
				_deferredInvokeQueue[type] = new Queue<Action>();
			}
			
			return _deferredInvokeQueue[type];
		}	
		
		public static void DeferredInvoke(TypeDeferredInvoke deferredInvoke, System.Action action)
		{
			GetQueueActions(deferredInvoke).Enqueue(action);
		}
		
		private static IEnumerator DeferredInvokeCorutine(TypeDeferredInvoke type)
		{
			var query = GetQueueActions(type);
			var instruction = _deferredInvokeYieldInstructions[type];
			
			while (true)
			{
				yield return instruction;

				while (query.Count != 0)
				{
					var action = query.Dequeue();
					if (action != null)
					{
						action();
					}
				}
			}
		}
		
		#endregion


		/// <summary>
		/// Initialize this dispatcher.
		/// </summary>
		private IEnumerator Start()
		{
			yield return new WaitForEndOfFrame();

			if( _instance == null || _instance.Equals( null ) )
			{
				_instance     = this;
				_mainThread   = Thread.CurrentThread;

				lock ( _lockObject ) {
					while ( _actions != null && _actions.Count > 0 )
					{
						var action = _actions.Dequeue();
						if(action != null)
						{
							action.Invoke();
						}
					}

					_isInstanceExists = true;
				}

				var operation = Resources.UnloadUnusedAssets();
				while(!operation.isDone)
				{
					yield return null;
				}
			}
			else if(_instance != this)
			{
				DestroyImmediate( this );
			}
		}
		

		/// <summary>
		/// Clear on destroy.
		/// </summary>
		private void OnDestroy()
		{
			if(_instance == this)
			{
				Update();
				_instance = null;
				_isInstanceExists = false;
			}
		}


		/// <summary>
		/// Update this dispatcher.
		/// </summary>
		private void Update()
		{
			if(!IsInit){
				return;
			}
			
			lock( _lockObject )
			{
				//read queue
				while( _actions.Count > 0 )
				{
					var action = _actions.Dequeue();
					if(action != null)
					{
						action.Invoke();
					}
				}
			}
		}
		
		#region Coroutine
		/// <summary>
		/// Tries the stop coroutine.
		/// </summary>
		/// <returns><c>true</c>, if stop coroutine was tryed, <c>false</c> otherwise.</returns>
		/// <param name="coroutine">Coroutine.</param>
		public static bool TryStopCoroutine(Coroutine coroutine)
		{
			if (_instance == null)
			{
				SyrinoLogger.Log("No Dispatcher exists in the scene.");
				return false;
			}
			
			if(coroutine != null && !coroutine.Equals(null))
			{
				_instance.StopCoroutine(coroutine);
			}
			return true;
		}
		
		/// <summary>
		/// Tries the start coroutine.
		/// </summary>
		/// <returns>The start coroutine.</returns>
		/// <param name="coroutine">Coroutine.</param>
		public static Coroutine TryStartCoroutine(IEnumerator coroutine)
		{
			if (_instance == null)
			{
				SyrinoLogger.Log("No Dispatcher exists in the scene.");
				return null;
			}
			
			return _instance.StartCoroutine(coroutine);
		}
		#endregion
	}
}
