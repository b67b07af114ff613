/*
 * A named check that reports its outcome as a SanityCheckResult.
 */
namespace Jaltelix.Sanity
{
	public interface ISanityCheck
	{
		string Name { get; }
		SanityCheckResult Check();
	}
}
