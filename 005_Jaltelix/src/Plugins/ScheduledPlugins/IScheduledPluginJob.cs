/*
 * A job run for a scheduled plugin, one of its entries, a profile setting and the profile, with a
 * cancellation token. The untyped Execute takes the base interfaces, and the generic form names
 * the concrete plugin, entry and setting types in its parameters.
 */
using System.Threading;
using System.Threading.Tasks;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledPluginJob
	{
		Task Execute(IScheduledPlugin scheduledPlugin, IScheduledPluginJobEntry scheduledPluginJobEntry, IProfileSetting profileSetting, Profile profile, CancellationToken cancellationToken);
	}

	public interface IScheduledPluginJob<TPlugin, TJobEntry, TProfileSetting> : IScheduledPluginJob where TPlugin : IScheduledPlugin where TJobEntry : IScheduledPluginJobEntry where TProfileSetting : IProfileSetting
	{
		Task Execute(TPlugin scheduledPlugin, TJobEntry pluginJobEntry, TProfileSetting profileSetting, Profile profile, CancellationToken cancellationToken);
	}
}
