/*
 * Error-level sanity result with a mandatory message; it logs as "[Name]: Message" at Error level.
 */
using System;
using WebCore.Logging;

namespace Jaltelix.Sanity
{
    public class ErrorSanityCheckResult : SanityCheckResult
    {
        public ErrorSanityCheckResult(string name, string message)
        {
            // A null message and an empty one both throw ArgumentNullException.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException(nameof(message), "Cannot use error result without a message");
            }

            Name = name;
            Message = message;
        }
        public override void Log(ILoggingService loggingService)
        {
            var stringToLogFormat = string.IsNullOrEmpty(Message) ? "[{0}]: Error" : "[{0}]: {1}";
            loggingService.Error(stringToLogFormat, Name, Message);
        }
    }
}
