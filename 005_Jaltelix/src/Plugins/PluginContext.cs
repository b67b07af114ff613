/*
 * Keeps a fixed list of plugins, copied at construction, and looks plugins up by PluginId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jaltelix.Plugins
{
	public class PluginContext : IPluginContext
	{
		private readonly IList<IPlugin> plugins;

		public PluginContext(IEnumerable<IPlugin> plugins)
		{
			this.plugins = plugins.ToList();
		}

		public IEnumerable<IPlugin> GetPlugins()
		{
			return plugins;
		}

		public IPlugin GetPlugin(Guid pluginId)
		{
			// Returns the first plugin with that id, or null if there is none.
			return plugins.FirstOrDefault(x => x.PluginId == pluginId);
		}

		public TPlugin GetPlugin<TPlugin>(Guid pluginId) where TPlugin : class, IPlugin
		{
			// Returns null when no plugin has the id or when the plugin found is not a TPlugin.
			return GetPlugin(pluginId) as TPlugin;
		}
	}
}
