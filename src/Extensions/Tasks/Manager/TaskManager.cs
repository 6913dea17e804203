/*
 * Runs IEnumerator routines from a pool of reusable FastCorutine slots instead of Unity's own
 * coroutines. StartTask takes a slot, gives the routine a new id and may run its first step at
 * once; otherwise a link is appended to WorkCorutines. Update, FixedUpdate and an end-of-frame
 * driver each walk that list under GlobalLock and advance the routines waiting on that kind of
 * step, returning a slot to _freeCorutines when its routine ends. Nested IEnumerators run on a
 * pooled stack in the same slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Extensions.Tasks.CoreBase;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Extensions.Tasks.Manager
{
	public partial class TaskManager : InstanceBase<TaskManager>
	{
		#region Nested Classes

		private class FastCorutine : IDisposable
		{
			enum NativeInstructionType
			{
				None = 0,
				WaitForEndOfFrame,
				WaitForSeconds,
				WaitForFixedUpdate
			}
			
			private IEnumerator _logic;
			private Stack<IEnumerator> _subTasks;

			/// <summary>
			/// Id of the running routine, or -1 while the slot is free; IsWork, Execute and Equals
			/// all depend on it.
			/// </summary>
			private int _id;

			private YieldInstruction _nativeInstruction;
			private NativeInstructionType _nativeInstructionType;
			private float _waitTimeNext;

			public FastCorutine()
			{
				_id = -1;
			}
			
			public bool IsWork {
				get { return _id != -1; }
			}

			public int Id => _id;

			public void Preparing(int id, IEnumerator logic)
			{
				_id = id;
				_logic = logic;
			}

			public override bool Equals(object obj)
			{
				return obj is FastCorutine ? obj.GetHashCode() == GetHashCode() : false;
			}

			public override int GetHashCode()
			{
				return _id.GetHashCode();
			}

			/// <summary>
			/// Advances the routine until it yields null or a recognized wait, and then returns
			/// false. If the routine runs to its end, it disposes the slot and returns true.
			/// </summary>
			public bool Execute()
			{
				if (_id == -1)
					return false;

				if (_nativeInstructionType != NativeInstructionType.None)
				{
					return UpdateNativInstruction();
				}
				
				var isEmpty = _subTasks == null || _subTasks.Count == 0;
				var work = isEmpty ? _logic : _subTasks.Peek();

				while (work.MoveNext())
				{
					var element = work.Current;

					// A null yield pauses until the next Update. A stop made during the step has
					// already reset _id, so returning false keeps OnUpdate from removing the node
					// and freeing the slot again.
					if (element == null || _id == -1)
						return false;

					// A yielded IEnumerator becomes the current work and keeps running in this
					// same call; the stack holds the routine's parents.
					if (element is IEnumerator co)
					{
						work = co;
						isEmpty = false;

						if (_subTasks == null)
							_subTasks = _subTasksPool.Count > 0 
								? _subTasksPool.Pop() 
								: new Stack<IEnumerator>(_instance._defSubTaskStackSize);
						_subTasks.Push(co);
						continue;
					}

					// Other values, and YieldInstructions that are not recognized, are passed
					// over, and the loop goes on within this call.
					if (ParseNativeInstruction(element as YieldInstruction))
						return false;
				}

				if (_id == -1)
					return false;

				// A finished nested routine is popped, and Execute is called again so the parent
				// resumes in this same step.
				if (isEmpty == false)
				{
					_subTasks.Pop();
					return Execute();
				}

				Dispose();
				return true;
			}

			private bool ParseNativeInstruction(YieldInstruction instruction)
			{
				_nativeInstruction = instruction;
				
				if (_nativeInstruction == null)
					return false;
				
				var type = _nativeInstruction.GetType();
				var nameInst = type.Name;
				
				switch (nameInst)
				{
					case nameof(WaitForEndOfFrame):
						_nativeInstructionType = NativeInstructionType.WaitForEndOfFrame;
						return true;
					
					case nameof(WaitForSeconds):
						_nativeInstructionType = NativeInstructionType.WaitForSeconds;
						var sec = 0f;
						// WaitForSeconds has no public duration, so the private m_Seconds field is
						// read by reflection; if the field is not found, the wait lasts zero
						// seconds.
						var prop = type.GetField("m_Seconds", BindingFlags.Instance | BindingFlags.NonPublic);
						if (prop != null)
							sec = (float)prop.GetValue(_nativeInstruction);
						else
							Debug.LogError("Error parse native YieldInstruction! field is null");
						_waitTimeNext = Time.time + sec;
						return true;
					
					case nameof(WaitForFixedUpdate):
						_nativeInstructionType = NativeInstructionType.WaitForFixedUpdate;
						return true;
				}

				Debug.LogError($"Unknown native YieldInstruction: \"{nameInst}\"");
				_nativeInstruction = null;
				return false;
			}

			public bool OnEndFrame()
			{
				if (_nativeInstructionType == NativeInstructionType.WaitForEndOfFrame && CompleteNativInstruction())
					return true;
				return false;
			}

			public bool OnFixedUpdate()
			{
				if (_nativeInstructionType == NativeInstructionType.WaitForFixedUpdate && CompleteNativInstruction())
					return true;
				return false;
			}

			private bool UpdateNativInstruction()
			{
				switch (_nativeInstructionType)
				{
					case NativeInstructionType.WaitForSeconds:
						// Only WaitForSeconds is finished from Update; end-of-frame and fixed
						// waits stay pending until OnEndFrame or OnFixedUpdate.
						if (Time.time > _waitTimeNext)
						{
							if(CompleteNativInstruction())
								return true;
						}
						break;
				}
				
				return false;
			}

			private bool CompleteNativInstruction()
			{
				_nativeInstructionType = NativeInstructionType.None;
				_nativeInstruction = null;
				// The routine resumes straight after the wait, so its next step runs in the same
				// callback, and the result says whether it finished.
				return Execute();
			}

			public void Dispose()
			{
				if (_subTasks != null)
				{
					_subTasks.Clear();
					// The cleared stack goes back to the shared pool for the next routine that
					// nests.
					_subTasksPool.Push(_subTasks);
					_subTasks = null;
				}

				_nativeInstructionType = NativeInstructionType.None;
				_nativeInstruction = null;
				_id = -1;
			}
		}

		enum TypeUpdate
		{
			OnUpdate,
			OnEndFrame,
			OnFixedUpdate
		}

		#endregion

		private static readonly object GlobalLock = new object();
		private static readonly LinkedList<CorutineLink> WorkCorutines = new LinkedList<CorutineLink>();
		private static Thread _mainThread;
		
		[SerializeField] private int _defConstructCorutines = 10;
		[SerializeField] [Range(1, 256)] private int _defSubTaskStackSize = 4;
		
		private static int _globalIndex;
		private Coroutine _onEndFrame;

		private static List<FastCorutine> _corutines;
		private static Stack<int> _freeCorutines;
		private static Stack<Stack<IEnumerator>> _subTasksPool;

		public TaskManager() {}

		public override void Init()
		{
			// StartTask runs a first step at once only when called on this thread.
			_mainThread = Thread.CurrentThread;
			
			_corutines = new List<FastCorutine>(_defConstructCorutines);
			_freeCorutines = new Stack<int>(_defConstructCorutines);
			for (int i = 0; i < _defConstructCorutines; i++)
			{
				_corutines.Add(new FastCorutine());
				_freeCorutines.Push(i);
			}

			_subTasksPool = new Stack<Stack<IEnumerator>>(_defConstructCorutines);
		}
		
		private void OnEnable()
		{
			_onEndFrame = StartCoroutine(OnEndFrameUpdate());
		}

		private void OnDisable()
		{
			if(_onEndFrame != null)
				StopCoroutine(_onEndFrame);
		}

		public static bool IsMainTheard()
		{
			return Thread.CurrentThread == _mainThread;
		}

		public static int StartTask(IEnumerator corutine, bool tryExecuteNow = true)
		{
			if (IsInitialized == false)
			{
				Debug.LogError("TaskManager::StartTaskError: TaskManager not initialized");
				return -1;
			}

			return Subscribe(corutine, tryExecuteNow);
		}

		public static void StopTask(int taskId)
		{
			if (IsInitialized == false || taskId == -1)
				return;

			Unsubscribe(taskId);
		}

		private void Update()
		{
			if (_corutines == null)
				return;
			OnUpdate(TypeUpdate.OnUpdate);
		}

		private void FixedUpdate()
		{
			if (_corutines == null)
				return;
			OnUpdate(TypeUpdate.OnFixedUpdate);
		}

		private IEnumerator OnEndFrameUpdate()
		{
			// OnEnable can run before Init creates the pool, so the driver waits frame by frame
			// until the pool exists.
			while (_corutines == null)
				yield return null;

			var waitUntil = new WaitForEndOfFrame();
			
			while (true)
			{
				yield return waitUntil;
				OnUpdate(TypeUpdate.OnEndFrame);
			}
		}

		private void OnUpdate(TypeUpdate typeUpdate)
		{
			lock (GlobalLock)
			{
				var node = WorkCorutines.First;

				while (node != null)
				{
					// The next node is read before the step because a finished node is removed
					// from the list.
					var next = node.Next;
					var index = node.Value.Index;
					var status = false;

					switch (typeUpdate)
					{
						case TypeUpdate.OnUpdate:
							status = _corutines[index].Execute();
							break;
						case TypeUpdate.OnEndFrame:
							status = _corutines[index].OnEndFrame();
							break;
						case TypeUpdate.OnFixedUpdate:
							status = _corutines[index].OnFixedUpdate();
							break;
					}

					if (status)
					{
						WorkCorutines.Remove(node);
						_freeCorutines.Push(index);
					}

					node = next;
				}
			}
		}

		private static bool Unsubscribe(int id)
		{
			lock (GlobalLock)
			{
				var node = WorkCorutines.First;
				while (node != null)
				{
					var corutine = node.Value;

					// Searches the live list; an id that has finished or was never started is not
					// found, and false is returned.
					if (corutine.Id == id)
					{
						WorkCorutines.Remove(node);	
						_freeCorutines.Push(corutine.Index);
						_corutines[corutine.Index].Dispose();		
						return true;
					}
					node = node.Next;
				}
			}

			return false;
		}

		private static int Subscribe(IEnumerator co, bool tryExecuteNow)
		{
			int id;
			
			lock (GlobalLock)
			{
				id = _globalIndex++;
			
				var corutine = GetFreeCorutine(id, co, out var link);
				if (corutine == null)
					return -1;

				// A first step is tried only on the main thread and only when asked. If that step
				// finishes the whole routine, the link is never added, and because Dispose has
				// reset the slot, the call returns -1.
				if (tryExecuteNow == false || Thread.CurrentThread != _mainThread || corutine.Execute() == false)
					WorkCorutines.AddLast(link);

				return corutine.Id;
			}
		}
	}
}
