/*
 * Severity levels for ILoggingService.Log, ordered from Trace up to Fatal.
 */
namespace WebCore.Logging
{
    public enum LogTypes
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
