// Stand-in for UnityEngine (Unity engine): Debug and the logger, writing to the console and raising Application.logMessageReceived.
using System;
using System.Collections.Concurrent;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum LogOption { None = 0, NoStacktrace = 1 }
    public enum StackTraceLogType { None = 0, ScriptOnly = 1, Full = 2 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }
        public bool IsLogTypeAllowed(LogType logType) { return logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType); }
        static string S(object m) { return m == null ? "Null" : m is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : m.ToString(); }
        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", S(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", S(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, S(message)); }
        public void Log(LogType logType, string tag, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}: {1}", tag, S(message)); }
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(string tag, object message) { Log(LogType.Log, tag, message); }
        public void Log(string tag, object message, Object context) { Log(LogType.Log, tag, message, context); }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag, message); }
        public void LogWarning(string tag, object message, Object context) { Log(LogType.Warning, tag, message, context); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag, message); }
        public void LogError(string tag, object message, Object context) { Log(LogType.Error, tag, message, context); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    // Writes to the console and raises Application's log events.
    sealed class ConsoleLogHandler : ILogHandler
    {
        /// <summary>
        /// The context object is dropped here, so nothing is linked to the message, unlike Unity,
        /// whose Editor console uses the context to highlight that object.
        /// </summary>
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string msg = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Debug.Emit(msg, logType, null);
        }
        static string Trace(Exception e)
        {
            var s = e.StackTrace ?? "";
            for (var inner = e.InnerException; inner != null; inner = inner.InnerException) s += "\nRethrow as " + inner.GetType().FullName + ": " + inner.Message + "\n" + inner.StackTrace;
            return s;
        }
        public void LogException(Exception exception, Object context)
        {
            if (exception == null) exception = new ArgumentNullException("exception");
            Debug.Emit(exception.GetType().FullName + ": " + exception.Message, LogType.Exception, Trace(exception));
        }
    }

    public static class Debug
    {
        static readonly ConcurrentQueue<(string, string, LogType)> s_Threaded = new ConcurrentQueue<(string, string, LogType)>();
        static readonly object s_ConsoleLock = new object();
        public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());
        [Obsolete] public static ILogger logger { get { return unityLogger; } }
        /// <summary>
        /// Always true in this stub, while Unity gives false in a player built without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        internal static void Emit(string message, LogType type, string stackTrace)
        {
            if (stackTrace == null) stackTrace = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(3, false).ToString();
            lock (s_ConsoleLock)
            {
                var w = type == LogType.Log ? Console.Out : Console.Error;
                w.WriteLine(type == LogType.Log ? message : type + ": " + message);
                if (type == LogType.Exception) w.WriteLine(stackTrace);
            }
            Application.RaiseThreaded(message, stackTrace, type);
            if (Engine.IsMainThread) Application.RaiseMain(message, stackTrace, type);
            else s_Threaded.Enqueue((message, stackTrace, type));
        }
        // Hands the messages logged from other threads to Application.logMessageReceived on the engine's thread.
        internal static void FlushThreaded()
        {
            while (s_Threaded.TryDequeue(out var m)) Application.RaiseMain(m.Item1, m.Item2, m.Item3);
        }

        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { unityLogger.Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Log, format, args); }
        public static void LogFormat(Object context, string format, params object[] args) { ((Logger)unityLogger).LogFormat(LogType.Log, context, format, args); }
        /// <summary>
        /// The logOptions argument is ignored here, so LogOption.NoStacktrace still gets a stack
        /// trace, unlike Unity, which leaves the stack trace out for that option.
        /// </summary>
        public static void LogFormat(LogType logType, LogOption logOptions, Object context, string format, params object[] args) { ((Logger)unityLogger).LogFormat(logType, context, format, args); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { unityLogger.Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Warning, format, args); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { ((Logger)unityLogger).LogFormat(LogType.Warning, context, format, args); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { unityLogger.Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Error, format, args); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { ((Logger)unityLogger).LogFormat(LogType.Error, context, format, args); }
        public static void LogException(Exception exception) { unityLogger.LogException(exception); }
        public static void LogException(Exception exception, Object context) { ((Logger)unityLogger).LogException(exception, context); }
        public static void LogAssertion(object message) { unityLogger.Log(LogType.Assert, message); }
        public static void LogAssertion(object message, Object context) { unityLogger.Log(LogType.Assert, message, context); }
        public static void LogAssertionFormat(string format, params object[] args) { unityLogger.LogFormat(LogType.Assert, format, args); }
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) unityLogger.Log(LogType.Assert, message, context); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) unityLogger.LogFormat(LogType.Assert, format, args); }
        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing in this stub, while Unity draws the line
        /// or ray in the editor's Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// Does nothing here, while Unity pauses the editor when this is called.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// Does nothing here, while Unity clears the developer console shown in development
        /// players.
        /// </summary>
        public static void ClearDeveloperConsole() { }
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException() { } public MissingComponentException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException() { } public UnassignedReferenceException(string message) : base(message) { } }
}
