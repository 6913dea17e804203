using System.Collections;
using Extensions.Tasks.CoreBase;

namespace Extensions.Tasks.Manager
{
	public partial class TaskManager
	{
		/// <summary>
		/// Takes a free slot for the routine: first from the free stack, then any idle slot (a
		/// routine that ended in its first step never goes back to the stack), else a new slot.
		/// </summary>
		private static FastCorutine GetFreeCorutine(int id, IEnumerator co, out CorutineLink link)
		{
			var index = -1;

			while (_freeCorutines.Count > 0)
			{
				var free = _freeCorutines.Pop();
				if (!_corutines[free].IsWork)
				{
					index = free;
					break;
				}
			}

			if (index == -1)
			{
				for (int i = 0; i < _corutines.Count; i++)
				{
					if (!_corutines[i].IsWork)
					{
						index = i;
						break;
					}
				}
			}

			if (index == -1)
			{
				index = _corutines.Count;
				_corutines.Add(new FastCorutine());
			}

			var corutine = _corutines[index];
			corutine.Preparing(id, co);
			link = new CorutineLink(index, id);
			return corutine;
		}
	}
}
