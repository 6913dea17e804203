/*
 * Lets one bot at a time hold a shared turn lock, keyed by bot id. A bot locks, checks
 * CanMakeTurn, marks itself as moving while it acts, then unlocks; an unlock asked for while a bot
 * is moving is queued instead.
 */
using System.Collections.Generic;

namespace Assets.AI.Durak
{
	internal static class BotTurnHandler
	{
		private static string _botLocked;

		private static string _botMoving;

		private static object _unlockersLock;

		private static Queue<string> _unlockers;

		public static bool IsLocked
		{
			get { return !string.IsNullOrEmpty(_botLocked); }
		}

		static BotTurnHandler()
		{
			_unlockersLock = new object();
			_unlockers = new Queue<string>();
		}

		public static bool TryToLock(string bot)
		{
			if (string.IsNullOrEmpty(_botMoving) && string.IsNullOrEmpty(_botLocked))
			{
				_botLocked = bot;
				return true;
			}
			// While the lock is held, the bot at the head of the queued unlocks may take it over
			// once no bot is moving; the queue is then emptied.
			if (_unlockers.Count > 0)
			{
				lock (_unlockersLock)
				{
					if (string.IsNullOrEmpty(_botMoving) && bot.Equals(_unlockers.Peek()))
					{
                        _botLocked = bot;
                        _unlockers.Clear();
                        return true;
					}
				}
			}
			return false;
		}

		public static bool CanMakeTurn(string bot)
		{
			return _botLocked == bot;
		}

		public static bool TryToUnlock(string bot)
		{
            if (string.IsNullOrEmpty(_botMoving))
            {
                _botLocked = null;
                return true;
            }

            lock (_unlockersLock)
            {
                _unlockers.Enqueue(bot);
            }

            return false;
		}

		public static void SetMakingTurnBot(string bot)
		{
			_botMoving = bot;
		}

		public static void BotFinishedTurn()
		{
			_botMoving = null;
		}
	}
}
