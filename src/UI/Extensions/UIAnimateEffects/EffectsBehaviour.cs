/*
 * Holds the effects attached to one GameObject and drives them. Each frame, Update and then
 * LateUpdate pass over the list, calling the matching method on running effects. After each pass,
 * stopped effects with RemoveOnComplete set are removed. A lock guards every change to the list
 * and every pass over it.
 */
using System.Collections.Generic;
using UI.Extensions.UIAnimateEffects.Effects;
using UnityEngine;

namespace UI.Extensions.UIAnimateEffects
{
	public class EffectsBehaviour : MonoBehaviour
	{
		#region private variables
		[SerializeField]
		private List<BaseEffect> _list;
		private readonly object _lockObject = new object();

		private readonly Queue<int> _dequeryIndexes = new Queue<int>();
		#endregion

		private void ValidateAwake()
		{
			if (this._list == null)
			{
				this._list = new List<BaseEffect>();
			}
		}

		public void AddEffect(BaseEffect effect)
		{
			lock (_lockObject)
			{
				ValidateAwake();

				this._list.Add(effect);	
			}
		}

		public void RemoveEffect(BaseEffect effect)
		{
			lock (_lockObject)
			{
				ValidateAwake();

				this._list.Remove(effect);
			}
		}

		void Update()
		{
			UpdateList(UpdateType.UPDATE);
		}

		void LateUpdate()
		{
			UpdateList(UpdateType.LATE_UPDATE);
		}

		private void UpdateList(UpdateType updateType)
		{
			lock (_lockObject)
			{
				if(_list == null)
					return;
			
				_dequeryIndexes.Clear();

				int deltaIndex = 0;
				float deltaTime = Time.deltaTime;

				for (int i = 0; i < _list.Count; ++i)
				{
					var effect = _list[i];

					// Stopped effects get no calls. Those without RemoveOnComplete stay in the
					// list for reuse.
					if (effect.IsRun == false)
					{
						if (effect.RemoveOnComplete)
						{
							// Removals happen in order after the loop, and each one shifts later
							// items down by one. So each index is lowered by the number queued
							// before it: items 1 and 3 queue as 1 and 2.
							this._dequeryIndexes.Enqueue(i - deltaIndex);
							++deltaIndex;
						}
						continue;
					}

					switch (updateType)
					{
						case UpdateType.LATE_UPDATE: effect.LateUpdate(deltaTime); break;
						case UpdateType.UPDATE: effect.Update(deltaTime); break;
					}
				}

				while (this._dequeryIndexes.Count > 0)
				{
					var index = this._dequeryIndexes.Dequeue();

					this._list.RemoveAt(index);
				}
			}
		}

#region nested
		private enum UpdateType
		{
			UPDATE,
			LATE_UPDATE
		}
#endregion
	}
}
