/*
 * Sanity result for a warning: the constructor rejects a null or empty message with
 * ArgumentNullException, and Log writes "[Name]: Message" at Warn level.
 */
using System;
using WebCore.Logging;

namespace Jaltelix.Sanity
{
    public class WarningSanityCheckResult : SanityCheckResult
    {
        public WarningSanityCheckResult(string name, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException(nameof(message), "Cannot use warning result without a message");
            }

            Name = name;
            Message = message;
        }
        public override void Log(ILoggingService loggingService)
        {
            loggingService.Warn("[{0}]: {1}", Name, Message);
        }
    }
}
