/*
 * Gives the web admin a new settings instance that starts with no entries.
 */
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledClass {
	public class ScheduledClassWebAdmin : IPluginWebAdminConfiguration<ScheduledClassPlugin> {

		public IProfileSetting GetSettingsInstance() {
			return new ScheduledClassSettings();
		}
	}
}
