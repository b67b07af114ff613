/*
 * Quartz job that runs a whole group of scheduled plugin jobs for one profile in a single firing.
 * It reads the task list, plugin id and profile id from the job's data map and looks up the plugin
 * and the profile. It then resolves each task's job type from the Windsor kernel and executes it,
 * in parallel unless the profile's scheduled setting turns that off. An error from one task's
 * Execute is logged so the rest of the group still runs, while any other failure ends the run and
 * is logged by the outer catch.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebCore.Extensions;
using WebCore.Logging;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Repository;
using Castle.MicroKernel;
using Quartz;

namespace Jaltelix.Profiles
{
    /// <summary>
    /// Quartz will not start a second run of the same job detail while one is still executing.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ScheduledPluginJobGroupRunner : IJob
    {
        private readonly ILoggingService loggingService;
        private readonly IPluginContext pluginContext;
        private readonly IKernel kernel;
        private readonly IRepository<Profile> profileRepository;

        public ScheduledPluginJobGroupRunner(ILoggingService loggingService, IKernel kernel, IPluginContext pluginContext, IRepository<Profile> profileRepository)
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
                var jobList = jobDataMap["PluginJobTasks"] as System.Collections.Generic.List<PluginScheduledTask>;
                // A missing or non-Guid PluginId throws here, and the outer catch logs it.
                var pluginId = (Guid)jobDataMap["PluginId"];
                var profileId = jobDataMap.GetString("ProfileId");

                var pluginScheduled = this.pluginContext.GetPlugin<IScheduledPlugin>(pluginId);
                var profile = profileRepository.Select(profileId);

                if (jobList == null)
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
                loggingService.Info("Starting grouped job '{0}' => {1}", profile.Name, string.Join(", ", jobList.Select(x => x.JobEntry.Name)));

                var stopwatch = Stopwatch.StartNew();

                // The first argument is Environment.ProcessorCount when AllowParallelExecution is
                // true or unset, and 1 when it is false; on an eight-core machine that is 8.
                await jobList.ForEachAsync(
                    (setting.AllowParallelExecution ?? true) ? Environment.ProcessorCount : 1,
                    async (entry, token)
                    =>
                    {
                        IScheduledPluginJob job = null;
                        try
                        {
                            // Each entry gets its own resolved job instance, and the finally block
                            // releases it whether or not it ran.
                            job = kernel.Resolve(entry.JobType) as IScheduledPluginJob;

                            if (job == null)
                            {
                                // This throw lies outside the inner catch, so it leaves the
                                // per-entry lambda instead of being logged there.
                                throw new InvalidCastException(string.Format("Could not find IScheduledPluginJob of type: {0}", entry.JobType.Name));
                            }
                            

                            try
                            {
                                await job.Execute(pluginScheduled, entry.JobEntry, profile.Setting, profile, token);
                            }
                            catch (ThreadAbortException e)
                            {
                                loggingService.Error("ScheduledPluginJobRunner was aborted", e);
                            }
                            catch (Exception e)
                            {
                                loggingService.Error("Error in ScheduledPluginJobRunner", e);
                            }
                        }
                        finally
                        {
                            if (job != null)
                            {
                                kernel.ReleaseComponent(job);
                            }
                        }

                    }, context.CancellationToken);

                // Forces a full garbage collection once the whole group has finished; this is
                // skipped when an exception reaches the outer catch.
                GC.Collect();


                stopwatch.Stop();

                // The measured time covers the whole group, from the start of the first task to
                // the end of the last.
                loggingService.Info("Grouped Job '{0}' took {1} ms", profile.Name, stopwatch.ElapsedMilliseconds);


            }
            catch (Exception e)
            {
                loggingService.Error("Error in ScheduledPluginJobRunner", e);
            }


        }
    }
}
