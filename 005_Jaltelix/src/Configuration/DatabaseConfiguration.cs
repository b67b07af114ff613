/*
 * Database settings section, where AlwaysOverrideDatabaseProfiles is false when unset.
 */
namespace Jaltelix.Configuration
{
	public class DatabaseConfiguration
	{
		public bool AlwaysOverrideDatabaseProfiles { get; set; }
	}
}
