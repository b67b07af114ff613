/*
 * A plugin that can be initialized asynchronously for a profile and that lists that profile's
 * scheduled tasks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledPlugin : IPlugin
	{
		Task Initialize(Profile profile);
		IEnumerable<PluginScheduledTask> GetScheduledTasks(Profile profile);
	}
}
