/*
 * A scroll item that holds a ScrollLeague and a UnityEvent supplied by SetData. The create-table
 * and quick-game buttons both invoke that same event. SetData also unlocks league changing when a
 * ScrollLeague is assigned.
 */
using Assets.Scripts.UI;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Leagues
{
	public class LeagueViewHolder : ViewHolder
	{
		[SerializeField] private ScrollLeague _scrollLeague;

		public ScrollLeague ScrollLeague
		{
			get { return _scrollLeague; }
		}

		public void CreateTableButtonClick()
		{
			// Clicks made before SetData do nothing.
			if (_onCreateTable != null)
			{
				_onCreateTable.Invoke();
			}
		}

		public void QuickGameButtonClick()
		{
			if (_onCreateTable != null)
			{
				_onCreateTable.Invoke();
			}
		}

		public void SetData(UnityEvent onCreateTable)
		{
			_onCreateTable = onCreateTable;
			if (ScrollLeague != null)
			{
				ScrollLeague.LockChangeLeague(false);
			}
		}


		private UnityEvent _onCreateTable;
	}
}
