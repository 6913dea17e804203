namespace Zentenex.Helper
{
    /// <summary>
    /// An output registered with SyrinoLogger.
    /// </summary>
    public interface ISyrinoLogger
    {
        void Log(string text);

        void LogError(string text);

        void LogError(string text, object context);

        void LogWarning(string text);
    }
}
