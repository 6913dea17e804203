/*
 * Tracks a set of reason strings that block the back action. Back is allowed only while the set is
 * empty, and a reason added twice is removed by one unlock.
 */
using System.Collections.Generic;


namespace Scripts
{
    public static class BackButtonController
    {
        private static readonly HashSet<string> _lockBack = new HashSet<string>();

        public static bool CanBack
        {
            get { return _lockBack.Count == 0; }
        }


        public static void LockBackButton(string reason, bool isLock)
        {
            if (isLock)
            {
                _lockBack.Add(reason);
            }
            else
            {
                // Unlocking a reason that was never locked has no effect.
                _lockBack.Remove(reason);
            }
        }
    }
}
