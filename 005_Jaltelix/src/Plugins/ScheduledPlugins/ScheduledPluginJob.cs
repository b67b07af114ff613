/*
 * Base for scheduled plugin jobs. The untyped Execute casts its arguments to the job's plugin,
 * entry and setting types and calls the typed Execute, which subclasses implement. GetMapper turns
 * a type name into a mapper built by the mapper factory.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltelix.DataSource;
using Jaltelix.Model;
using WebCore.Logging;
using WebCore.Utils.Reflection;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public abstract class ScheduledPluginJob<TPlugin, TJobEntry, TProfileSetting> : IScheduledPluginJob<TPlugin, TJobEntry, TProfileSetting> where TPlugin : IScheduledPlugin where TJobEntry : IScheduledPluginJobEntry where TProfileSetting : IProfileSetting
	{
		public abstract Task Execute(TPlugin scheduledPlugin, TJobEntry pluginJobEntry, TProfileSetting profileSetting, Profile profile, CancellationToken cancellationToken);

		public ILoggingService LoggingService { get; set; }
		public IDataMapperFactory DataMapperFactory { get; set; }

		public Task Execute(IScheduledPlugin scheduledPlugin, IScheduledPluginJobEntry scheduledPluginJobEntry, IProfileSetting profileSetting, Profile profile, CancellationToken cancellationToken)
		{
			// If any argument has the wrong runtime type, an InvalidCastException is thrown before
			// the subclass code runs.
			return Execute((TPlugin) scheduledPlugin, (TJobEntry) scheduledPluginJobEntry, (TProfileSetting) profileSetting, profile, cancellationToken);
		}

		protected IDestinationMapper GetMapper(IScheduledPluginJobEntry scheduledPluginJobEntry, string mapperTypeString)
		{
			Type mapperType = ReflectionUtils.GetTypeFromStringUsingLoop(mapperTypeString, false);

			// A type name that cannot be resolved fails here, instead of a null type being passed
			// to the factory.
			if (mapperType == null)
			{
				throw new InvalidOperationException($"Could not create IDestinationMapper type from string: {mapperTypeString}");
			}
			
			// LoggingService and DataMapperFactory must both be assigned before this point.
			LoggingService.Debug("[{0}] Created mapper of type '{1}'", scheduledPluginJobEntry.Name, mapperTypeString);
			return DataMapperFactory.GetMapper(mapperType);
		}
	}
}
