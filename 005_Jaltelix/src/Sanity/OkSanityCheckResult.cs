/*
 * Sanity result for a passing check, logged only at Debug level.
 */
using WebCore.Logging;

namespace Jaltelix.Sanity
{
    public class OkSanityCheckResult : SanityCheckResult
    {
        public OkSanityCheckResult(string name, string message)
        {
            Name = name;
            Message = message;
        }

        public override void Log(ILoggingService loggingService)
        {
            // With no message it logs "[Name]: OK"; otherwise it logs "[Name]: Message".
            var stringToLogFormat = string.IsNullOrEmpty(Message) ? "[{0}]: OK" : "[{0}]: {1}";
            loggingService.Debug(stringToLogFormat, Name, Message);
        }
    }
}
