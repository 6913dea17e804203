/*
 * Errors reach every registered logger, while plain and warning messages pass only when IsDebug,
 * which starts false, is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Zentenex.Helper
{
    /// <summary>
    /// Static fan-out of log calls to every registered ISyrinoLogger; nothing is written until at
    /// least one logger is added.
    /// </summary>
    public static class SyrinoLogger
    {
        private static List<ISyrinoLogger> _loggers;

        static SyrinoLogger()
        {
            IsDebug = false;
        }

        public static bool IsDebug { get; set; }

        public static void AddLogger(ISyrinoLogger logger)
        {
            if (_loggers == null)
            {
                _loggers = new List<ISyrinoLogger>();
            }

            // Deduplicates by runtime type, so a second instance of an already registered type is
            // dropped and the first one stays.
            System.Type finded = logger.GetType();
            if (_loggers.Any(t => t.GetType() == finded))
            {
                return;
            }

            _loggers.Add(logger);
        }

        /// <summary>
        /// Empties the list but keeps it allocated, and later AddLogger calls register into it
        /// again.
        /// </summary>
        public static void Clear()
        {
            if (_loggers != null)
                _loggers.Clear();
        }

        public static void Log(string text)
        {
            if (_loggers == null || !IsDebug) return;
            foreach (ISyrinoLogger logger in _loggers)
            {
                logger.Log(text);
            }
        }

        /// <summary>
        /// The context is dropped, so only the text reaches the loggers, and IsDebug still gates
        /// it.
        /// </summary>
        public static void Log(string text, object context)
        {
            Log(text);
        }

        public static void LogError(string text)
        {
            if (_loggers == null) return;
            foreach (ISyrinoLogger logger in _loggers)
            {
                logger.LogError(text);
            }
        }

        /// <summary>
        /// Unlike Log, this passes the context on to each logger.
        /// </summary>
        public static void LogError(string text, object context)
        {
            if (_loggers == null) return;
            foreach (ISyrinoLogger logger in _loggers)
            {
                logger.LogError(text, context);
            }
        }

        public static void LogWarning(string text)
        {
            if (_loggers == null || !IsDebug) return;
            foreach (ISyrinoLogger logger in _loggers)
            {
                logger.LogWarning(text);
            }
        }

        /// <summary>
        /// The text is formatted before the IsDebug check, so a malformed format string throws even
        /// when nothing would be logged.
        /// </summary>
        public static void LogFormat(string text, params object[] param)
        {
            Log(string.Format(text, param));
        }

        public static void LogErrorFormat(string text, params object[] param)
        {
            LogError(string.Format(text, param));
        }

        public static void LogWarningFormat(string text, params object[] param)
        {
            LogWarning(string.Format(text, param));
        }
    }
}
