/*
 * Starts a service for one profile, and stops services either by profile or all at once.
 */
using Jaltelix.Model;

namespace Jaltelix.Plugins.ServicePlugins
{
	public interface IServicePluginContext
	{
		void StartService(Profile profile, IServicePlugin plugin, IServiceProfileSetting profileSettings);
		void StopService(Profile profile);
		void StopServices();
	}
}
