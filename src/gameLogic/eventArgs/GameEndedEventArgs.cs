/*
 * Event data for a finished game: a reason string and a list of FinishedPlayerInfo entries. The
 * constructor fixes both, and read-only properties expose them.
 */
using logic;
using model;

namespace gameLogic.eventArgs
{
	public class GameEndedEventArgs : EventArgs
	{
		protected string _reason;
		protected List<FinishedPlayerInfo> _playersInfo;

		public GameEndedEventArgs(string reason, List<FinishedPlayerInfo> playersInfo)
		{
			this._reason = reason;
			this._playersInfo = playersInfo;
		}
		public string Reason
		{
			get { return _get_Reason(); }
		}

		public List<FinishedPlayerInfo> PlayersInfo
		{
			get { return _get_PlayersInfo(); }
		}

		private string _get_Reason()
		{
			return this._reason;
		}

		private List<FinishedPlayerInfo> _get_PlayersInfo()
		{
			return this._playersInfo;
		}
	}
}
