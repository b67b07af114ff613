/*
 * Runs the sanity checks and returns their results.
 */
using System.Collections.Generic;

namespace Jaltelix.Sanity
{
	public interface ISanityService
	{
		IEnumerable<SanityCheckResult> ExecuteSanityChecks();
	}
}
