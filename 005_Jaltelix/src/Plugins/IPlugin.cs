/*
 * A plugin, identified by a Guid PluginId and a display Name.
 */
using System;

namespace Jaltelix.Plugins
{
	public interface IPlugin
	{
		Guid PluginId { get; }
		string Name { get; }
	}
}
