/*
 * Quartz job that runs one scheduled plugin job for one profile. It reads the entry name, job
 * type, plugin id and profile id from the job's data map. It finds the plugin, the profile and the
 * entry of that name in the profile's scheduled setting, resolves the job type from the Windsor
 * kernel and executes it with the firing's cancellation token. Failures are logged rather than
 * rethrown, and once resolution has been attempted, the job is released and a garbage collection
 * forced.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WebCore.Logging;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Repository;
using Castle.MicroKernel;
using Quartz;

namespace Jaltelix.Profiles
{
    [DisallowConcurrentExecution]
    public class ScheduledPluginJobRunner : IJob
    {
        private readonly ILoggingService loggingService;
        private readonly IPluginContext pluginContext;
        private readonly IKernel kernel;
        private readonly IRepository<Profile> profileRepository;

        public ScheduledPluginJobRunner(ILoggingService loggingService, IKernel kernel, IPluginContext pluginContext, IRepository<Profile> profileRepository)
        {
            this.loggingService = loggingService;
            this.kernel = kernel;
            this.pluginContext = pluginContext;
            this.profileRepository = profileRepository;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                var jobDataMap = context.JobDetail.JobDataMap;
                var pluginEntryName = jobDataMap.GetString("PluginJobEntryName");
                // The entry is read as a Type; any other value gives null, and the check below
                // then throws.
                var pluginJobType = jobDataMap["PluginJobType"] as Type;
                var pluginId = (Guid)jobDataMap["PluginId"];
                var profileId = jobDataMap.GetString("ProfileId");

                var pluginScheduled = this.pluginContext.GetPlugin<IScheduledPlugin>(pluginId);
                var profile = profileRepository.Select(profileId);

                if (string.IsNullOrEmpty(pluginEntryName))
                {
                    throw new ArgumentException("pluginEntryName cannot be null or empty");
                }
                if (pluginJobType == null)
                {
                    throw new InvalidCastException(string.Format("Could not cast datamap entry to valid Type instance"));
                }
                if (pluginScheduled == null)
                {
                    throw new InvalidOperationException(string.Format("Could not find plugin by Id '{0}'", pluginId));
                }
                if (profile == null)
                {
                    throw new InvalidOperationException(string.Format("Could not find profile by Id '{0}'", profileId));
                }


                var setting = profile.GetSettingOf<IScheduledProfileSetting>();
                // Names are compared with string.Equals, so the match is exact and case-sensitive;
                // when names repeat, the first match wins.
                var pluginEntry = setting.GetEntries().FirstOrDefault(x => x.Name.Equals(pluginEntryName));

                if (pluginEntry == null)
                {
                    throw new InvalidOperationException(string.Format("Could not plugin entry by name '{0}'", pluginEntryName));
                }

                IScheduledPluginJob job = null;
                try
                {
                    loggingService.Info("Starting job '{0}'", pluginEntry.Name);
                    job = kernel.Resolve(pluginJobType) as IScheduledPluginJob;

                    if (job == null)
                    {
                        throw new InvalidCastException(string.Format("Could not find IScheduledPluginJob of type: {0}", pluginJobType.Name));
                    }

                    // Only the plugin job's Execute call is timed, and the duration is logged even
                    // when Execute threw.
                    var executeTime = Stopwatch.StartNew();
                    try
                    {
                        // Quartz cancels this token when the scheduler interrupts the job, as
                        // SchedulerShutdown does during shutdown.
                        await job.Execute(pluginScheduled, pluginEntry, profile.Setting, profile, context.CancellationToken);
                    }
                    catch (Exception e)
                    {
                        loggingService.Error("Error in ScheduledPluginJobRunner", e);
                    }
                    executeTime.Stop();
                    loggingService.Info("Job '{0}' took {1} ms", pluginEntry.Name, executeTime.ElapsedMilliseconds);

                }
                finally
                {
                    if (job != null)
                    {
                        kernel.ReleaseComponent(job);
                    }
                    // Runs after the job is released, even when resolution failed or threw.
                    GC.Collect();
                }


            }
            catch (Exception e)
            {
                // Catches the validation throws above and any error from resolution, so nothing
                // propagates back to Quartz.
                loggingService.Error("Error in ScheduledPluginJobRunner", e);
            }


        }
    }
}
