namespace WebCore.Configuration
{
    public class LoggingConfiguration
    {
        /// <summary>
        /// An NLog level name: Trace, Debug, Info, Warn, Error, Fatal or Off.
        /// </summary>
        public string MinimumLogLevel { get; set; } = "Info";
    }
}
