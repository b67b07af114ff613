/*
 * Sanity result for advice: it requires a non-empty message and logs at Warn level in the same
 * "[Name]: Message" form as a warning result, so the two look alike in the log.
 */
using System;
using WebCore.Logging;

namespace Jaltelix.Sanity
{
    public class RecommendationSanityCheckResult : SanityCheckResult
    {
        public RecommendationSanityCheckResult(string name, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException(nameof(message), "Cannot use recommendation result without a message");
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
