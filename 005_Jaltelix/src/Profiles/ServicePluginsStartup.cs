/*
 * Startup kernel event that starts a service for each enabled profile whose plugin is a service
 * plugin. It reads every profile from the repository and every plugin from the plugin context, and
 * matches them by PluginId. For each match it reads the profile's service settings and passes all
 * three to the service plugin context. The work runs synchronously, and a completed task is
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ServicePlugins;
using Jaltelix.Repository;
using WebCore.Kernel;

namespace Jaltelix.Profiles
{
	public class ServicePluginsStartup : IKernelEventAsync
	{
		private readonly IRepository<Profile> profileRepository;
		private readonly IPluginContext       pluginContext;
		private readonly IServicePluginContext servicePluginContext;

		public ServicePluginsStartup(IPluginContext pluginContext, IServicePluginContext servicePluginContext, IRepository<Profile> profileRepository)
		{
			this.pluginContext        = pluginContext;
			this.servicePluginContext = servicePluginContext;
			this.profileRepository    = profileRepository;
		}


		public Task<KernelEventCompletedArguments> ExecuteAsync()
		{
			List<Profile> profiles = profileRepository.Select().ToList();
			List<IPlugin> plugins  = pluginContext.GetPlugins().ToList();

			foreach (Profile profile in profiles.Where(x => x.Enabled))
			{
				// Profiles whose plugin is missing, or is not an IServicePlugin, are skipped
				// without raising an issue.
				IServicePlugin plugin = plugins.FirstOrDefault(x => x.PluginId == profile.PluginId) as IServicePlugin;

				if (plugin != null)
				{
					IServiceProfileSetting settings = profile.GetSettingOf<IServiceProfileSetting>();
					servicePluginContext.StartService(profile, plugin, settings);
				}
			}

			// Success is reported with an empty issue list, however many services were started.
			return Task.FromResult(new KernelEventCompletedArguments
			                       {
				                       AllowContinue       = true,
				                       Issues              = new List<KernelEventIssue>(),
				                       KernelEventSucceeded = true
			                       });
		}

		public string EventGroup => "Startup";
		public string EventType  => "ServicePluginsStartup";
		public int Priority      => 100;
		public string DisplayName => "Service Plugins startup";
	}
}
