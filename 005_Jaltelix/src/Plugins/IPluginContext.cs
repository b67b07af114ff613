/*
 * Lists the plugins and finds one by its PluginId, optionally typed as a given plugin class.
 */
using System;
using System.Collections.Generic;

namespace Jaltelix.Plugins
{
	public interface IPluginContext
	{
		IEnumerable<IPlugin> GetPlugins();
		IPlugin GetPlugin(Guid pluginId);
		TPlugin GetPlugin<TPlugin>(Guid pluginId) where TPlugin : class, IPlugin;
	}
}
