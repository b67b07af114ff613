/*
 * Implements the WebCore logging service on top of NLog. The constructor installs the
 * configurator's result as NLog's process-wide configuration and takes one logger. Each public
 * method maps its level and funnels into a LogInternal overload, which builds a LogEventInfo and
 * hands it to that logger. After Dispose the logger is null and logging calls do nothing.
 */
namespace WebCore.NLogProvider
{
    using System;

    using NLog;

    using WebCore.Logging;

    public class NLogLoggingService : ILoggingService, IDisposable
    {
        /// <summary>
        /// Null only after Dispose. The LogInternal overloads check for null, while the
        /// CreateLogEventInfo helpers assume the logger is set.
        /// </summary>
        private NLog.Logger? logger;

        private NLog.LogLevel ConvertLogLevel(LogTypes logType)
        {
            switch (logType)
            {
                case LogTypes.Debug:
                    return NLog.LogLevel.Debug;
                case LogTypes.Info:
                    return NLog.LogLevel.Info;
                case LogTypes.Trace:
                    return NLog.LogLevel.Trace;
                case LogTypes.Warning:
                    return NLog.LogLevel.Warn;
                case LogTypes.Error:
                    return NLog.LogLevel.Error;
                case LogTypes.Fatal:
                    return NLog.LogLevel.Fatal;
                // Any unmapped value becomes Off, which lies above Fatal. None of the min-to-Fatal
                // rules built by DefaultNLogConfigurator match it, so the event is not written.
                default:
                    return NLog.LogLevel.Off;
            }
        }

        public NLogLoggingService(INLogConfigurator configurator)
        {
            // Replaces any configuration already set on LogManager, for the whole process, before
            // the logger is created from it.
            NLog.LogManager.Configuration = configurator.GetConfiguration();
            // The logger is named after this class, and every event is routed by that one name.
            // Name-pattern rules such as Raven.* therefore never match calls made through this
            // service.
            this.logger = NLog.LogManager.GetCurrentClassLogger();
        }

        private LogEventInfo CreateLogEventInfo(NLog.LogLevel logLevel, string? message, params object?[] args)
        {
            // Formatted here with string.Format when arguments are present; for example, ("{0} of
            // {1}", 2, 5) gives "2 of 5". With no arguments the message passes through unchanged,
            // so literal braces need no escaping.
            return new LogEventInfo(logLevel, this.logger!.Name, args.Length > 0 ? string.Format(message!, args) : message);
        }

        private LogEventInfo CreateLogEventInfo(NLog.LogLevel logLevel, Exception? ex)
        {
            // The exception is attached with the fixed message "Exception", which is what
            // ${message} renders ahead of the ${exception} text.
            return new LogEventInfo(logLevel, this.logger!.Name, null, "Exception", null, ex);
        }

        private LogEventInfo CreateLogEventInfo(NLog.LogLevel logLevel, Exception? ex, string? message, params object?[] args)
        {
            // Unlike the message-only overload, the arguments go to NLog unformatted and are
            // applied when the message is rendered.
            return new LogEventInfo(logLevel, this.logger!.Name, null, message, args, ex);
        }

        private void LogInternal(LogTypes type, Exception? ex)
        {
            if (this.logger != null)
            {
                // Passing this class's type lets NLog skip these wrapper frames, so ${callsite} in
                // the file layout shows the application caller.
                this.logger.Log(this.GetType(), this.CreateLogEventInfo(this.ConvertLogLevel(type), ex));
            }
        }

        private void LogInternal(LogTypes type, Exception? ex, string? message, params object?[] args)
        {
            if (this.logger != null)
            {
                this.logger.Log(this.GetType(), this.CreateLogEventInfo(this.ConvertLogLevel(type), ex, message, args));
            }
        }

        private void LogInternal(string? message, params object?[] args)
        {
            if (this.logger != null)
            {
                // This overload fixes the level at Info and is the one Info() uses.
                this.logger.Log(this.GetType(), this.CreateLogEventInfo(NLog.LogLevel.Info, message, args));
            }
        }

        private void LogInternal(LogTypes type, string? message, params object?[] args)
        {
            if (this.logger != null)
            {
                this.logger.Log(this.GetType(), this.CreateLogEventInfo(this.ConvertLogLevel(type), message, args));
            }
        }

        public void Log(string? message, LogTypes type, params object?[] args)
        {
            this.LogInternal(type, message, args);
        }

        public void Info(string? message, params object?[] args)
        {
            this.LogInternal(message, args);
        }

        public void Debug(string? message, params object?[] args)
        {
            this.LogInternal(LogTypes.Debug, message, args);
        }

        public void Warn(Exception? ex)
        {
            this.LogInternal(LogTypes.Warning, ex);
        }

        public void Warn(string message, params object?[] args)
        {
            this.LogInternal(LogTypes.Warning, message, args);
        }

        public void Warn(string message, Exception? ex, params object?[] args)
        {
            this.LogInternal(LogTypes.Warning, ex, message, args);
        }

        public void Error(string? message, params object?[] args)
        {
            this.LogInternal(LogTypes.Error, message, args);
        }

        public void Error(Exception? ex)
        {
            this.LogInternal(LogTypes.Error, ex);
        }

        public void Error(string? message, Exception? ex, params object?[] args)
        {
            this.LogInternal(LogTypes.Error, ex, message, args);
        }

        public void Fatal(string? message, params object?[] args)
        {
            this.LogInternal(LogTypes.Fatal, message, args);
        }

        public void Fatal(Exception? ex)
        {
            this.LogInternal(LogTypes.Fatal, ex);
        }

        public void Fatal(string? message, Exception? ex, params object?[] args)
        {
            this.LogInternal(LogTypes.Fatal, ex, message, args);
        }

        public void Dispose()
        {
            // Disposes the logger's factory, which here is the LogManager one. This closes the
            // targets for every logger in the process, not only for this service.
            this.logger!.Factory.Dispose();
            this.logger = null;
        }
    }
}
