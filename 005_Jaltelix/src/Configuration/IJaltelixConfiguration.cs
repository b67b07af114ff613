/*
 * Adds typed Core and Database sections to the generic by-type settings lookup.
 */
using WebCore.Configuration;

namespace Jaltelix.Configuration
{
	public interface IJaltelixConfiguration : IWebCoreConfiguration
	{
		CoreConfiguration Core { get; }
		DatabaseConfiguration Database { get; }
	}
}
