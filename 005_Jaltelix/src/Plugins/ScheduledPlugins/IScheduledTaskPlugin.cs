/*
 * Marker interface that adds no members to IScheduledPlugin.
 */
namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledTaskPlugin : IScheduledPlugin
	{
	}
}
