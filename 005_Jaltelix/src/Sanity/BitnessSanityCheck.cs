/*
 * Reports Ok for a 64-bit process and a Recommendation otherwise.
 */
using System;

namespace Jaltelix.Sanity
{
    public class BitnessSanityCheck : AbstractSanityCheck
    {
        public override string Name => "Bitness Sanity Check";
        public override SanityCheckResult Check()
        {
            // Is64BitProcess describes the process, not the operating system, so a 32-bit process
            // on a 64-bit system still gets the recommendation.
            var is64BitProcess = Environment.Is64BitProcess;
            if (is64BitProcess)
            {
                return Ok();
            }
            else
            {
                return Recommendation("We recommend running JalteLix in a 64-bit enviroment for performance reasons.");
            }
        }
    }
}
