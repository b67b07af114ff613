/*
 * Returns the admin configuration of a plugin, given the plugin's type.
 */
using System;

namespace Jaltelix.Model
{
	public interface IPluginWebAdminConfigurationFactory
	{
		IPluginWebAdminConfiguration GetConfiguration(Type pluginType);
	}
}
