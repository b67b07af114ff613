/*
 * Runs one scheduled entry by resolving its ClassType from the container, awaiting its Execute,
 * and then releasing the instance. If the type cannot be found or created, the job throws.
 * Exceptions from Execute are only logged, so in that case the job itself completes normally.
 */
using System;
using System.Threading.Tasks;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledPlugins;
using WebCore.Application;

namespace Jaltelix.Plugins.ScheduledClass
{
	public class ScheduledClassJob : ScheduledPluginJob<ScheduledClassPlugin, ScheduledClassEntry, ScheduledClassSettings>
	{
		public override async Task Execute(ScheduledClassPlugin scheduledPlugin, ScheduledClassEntry pluginJobEntry, ScheduledClassSettings profileSetting, Profile profile, System.Threading.CancellationToken cancellationToken)
		{
			this.LoggingService.Info(@"[ScheduledClassJob] {0}: Running job with type -> {1}", pluginJobEntry.Name, pluginJobEntry.ClassType);

			// Checking before Resolve turns an unregistered type into a clear error message
			// instead of a container error.
			if(!ObjectFactory.HasComponent(pluginJobEntry.ClassType)) {
				throw new InvalidOperationException(string.Format("Could not find type '{0}'. Make sure the class is public, implements the IScheduledClass interface and the DLL is loaded correctly.", pluginJobEntry.ClassType));
			}

			// A registered type that does not implement IScheduledClass becomes null through the
			// as cast.
			var scheduledClass = ObjectFactory.Resolve(pluginJobEntry.ClassType) as IScheduledClass;
			if(scheduledClass == null) {
				throw new InvalidOperationException(string.Format("Could not create instance of type '{0}'. Make sure the class is public and the DLL is loaded correctly.", pluginJobEntry.ClassType));
			}

			try {
				await scheduledClass.Execute();
			} catch(Exception ex) {
				this.LoggingService.Error("Error while executing scheduled class of type '{0}'", ex, pluginJobEntry.ClassType);
			} finally {
				// release the scheduled class, should it be transient
				try {
					// Release errors are swallowed so they cannot replace the Execute outcome.
					ObjectFactory.Release(scheduledClass);
				} catch {
				}
			}
		}

	}
}
