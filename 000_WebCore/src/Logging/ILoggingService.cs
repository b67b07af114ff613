/*
 * Logging contract with one method per severity, each taking a message and its format arguments.
 * Warn, Error and Fatal also accept an exception, either alone or with a message.
 */
using System;

namespace WebCore.Logging
{
    /// <summary>
    /// The application's logging service; message formats use string.Format placeholders.
    /// </summary>
    public interface ILoggingService
    {
        /// <summary>
        /// Log takes the severity from a LogTypes value instead of from the method name.
        /// </summary>
        void Log(string message, LogTypes type, params object[] args);

        void Info(string message, params object[] args);

        void Debug(string message, params object[] args);

        void Warn(Exception ex);

        void Warn(string message, params object[] args);

        void Warn(string message, Exception ex, params object[] args);

        void Error(string message, params object[] args);

        void Error(Exception ex);

        void Error(string message, Exception ex, params object[] args);

        void Fatal(string message, params object[] args);

        void Fatal(Exception ex);

        void Fatal(string message, Exception ex, params object[] args);
    }
}
