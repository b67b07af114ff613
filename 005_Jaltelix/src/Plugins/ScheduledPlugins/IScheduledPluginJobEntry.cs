/*
 * A named entry that carries its own scheduling instructions.
 */
namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledPluginJobEntry : ISchedulerInstructions
	{
		string Name { get; set; }
	}
}
