/*
 * Runs every registered ISanityCheck and returns their results.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jaltelix.Sanity
{
    public class SanityService : ISanityService
    {
        private readonly IEnumerable<ISanityCheck> sanityChecks;

        public SanityService(IEnumerable<ISanityCheck> sanityChecks)
        {
            this.sanityChecks = sanityChecks;
        }

        public IEnumerable<SanityCheckResult> ExecuteSanityChecks()
        {
            // Select is lazy: the checks run only when the result is enumerated, and again on
            // every enumeration.
            return this.sanityChecks.Select(sanityCheck => sanityCheck.Check());
        }
    }
}
