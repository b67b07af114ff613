/*
 * A plugin that builds a runnable service wrapper from a profile and its settings.
 */
using Jaltelix.Model;

namespace Jaltelix.Plugins.ServicePlugins
{
	public interface IServicePlugin : IPlugin
	{
		ServicePluginWrapper GetRunnableService(Profile profile, IServiceProfileSetting profileSetting);
	}
}
