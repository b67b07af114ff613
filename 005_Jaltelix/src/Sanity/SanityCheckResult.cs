using WebCore.Logging;

namespace Jaltelix.Sanity
{
    /// <summary>
    ///     The possible health check results
    /// </summary>
    public abstract class SanityCheckResult
    {
        /// <summary>
        ///     Name of the healthcheck with status
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Message of the healthcheck result
        /// </summary>
        public string Message { get; protected set; }

        /// <summary>
        ///     Default log entries to generate from health check
        /// </summary>
        public abstract void Log(ILoggingService loggingService);
    }
}
