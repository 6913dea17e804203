namespace UINavigator.Core.Helpers
{
	/// <summary>
	/// Where the navigator writes its messages.
	/// </summary>
	public interface ILogger
	{
		void Log(string message);

		void LogWarning(string message);

		void LogError(string message);
	}
}
