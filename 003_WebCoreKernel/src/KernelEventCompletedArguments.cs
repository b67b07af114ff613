/*
 * Outcome of one kernel event. Issues starts as an empty list, so a new instance never holds null
 * Issues.
 */
using System.Collections.Generic;

namespace WebCore.Kernel
{
    public class KernelEventCompletedArguments
    {
        public bool KernelEventSucceeded { get; set; }
        public bool AllowContinue { get; set; }
        public IEnumerable<KernelEventIssue> Issues { get; set; }

        public KernelEventCompletedArguments()
        {
            Issues = new List<KernelEventIssue>();
        }
    }
}
