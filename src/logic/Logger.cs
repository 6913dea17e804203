/*
 * Static logging entry points that pass messages straight to SyrinoLogger's Log and LogError.
 */
using Zentenex.Helper;

namespace logic
{
	class Logger
	{
		public Logger()
		{

		}

		public static void WriteLine(string message)
		{
			SyrinoLogger.Log(message);
		}
		public static void WriteError(string message)
		{
			SyrinoLogger.LogError(message);
		}
    
	}
}
