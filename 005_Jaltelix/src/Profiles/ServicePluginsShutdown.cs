/*
 * Shutdown task that logs and then stops all service plugins before returning a completed task.
 * The call blocks until every service has been disposed or has reached its timeout.
 */
using System.Threading.Tasks;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ServicePlugins;
using WebCore.Kernel;
using WebCore.Logging;

namespace Jaltelix.Profiles
{
	public class ServicePluginsShutdown : IShutdownTask
	{
		private readonly ILoggingService loggingService;
		private readonly IServicePluginContext servicePluginContext;

		public ServicePluginsShutdown(IServicePluginContext servicePluginContext, ILoggingService loggingService)
		{
			this.servicePluginContext = servicePluginContext;
			this.loggingService       = loggingService;
		}

		public Task Execute()
		{
			loggingService.Info("Shutting down services...");
			servicePluginContext.StopServices();
			return Task.CompletedTask;
		}
	}
}
