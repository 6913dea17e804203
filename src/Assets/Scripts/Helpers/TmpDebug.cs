/*
 * Accepts a debug message and does nothing with it, because the method body is empty.
 */
namespace Assets.Scripts.Helpers
{
    public static class TmpDebug
    {
        public static void SendDebugMessage(string message)
        {
        }
    }
}
