/*
 * Shutdown task that stops the sync scheduler from firing new triggers, then waits for running
 * jobs to end and interrupts those allowed to be stopped. It polls the currently executing jobs
 * and matches each to its profile's scheduled entry through the ProfileId and PluginJobEntryName
 * in its data map. Between polls it sleeps with a growing delay until no job is running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebCore.Kernel;
using WebCore.Logging;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Repository;
using Quartz;

namespace Jaltelix.Scheduler
{
    public class SchedulerShutdown : IShutdownTask
    {
        /// <summary>
        /// Upper bound in milliseconds for one sleep, and the delay a non-cancelable entry must
        /// reach before it is interrupted.
        /// </summary>
        private const int MaxWaitTime = 60000;
        private readonly ISchedulerBuilder schedulerBuilder;
        private readonly ILoggingService loggingService;
        private readonly IRepository<Profile> profileRepository;

        public SchedulerShutdown(
            ISchedulerBuilder schedulerBuilder,
            ILoggingService loggingService,
            IRepository<Profile> profileRepository)

        {
            this.schedulerBuilder = schedulerBuilder;
            this.loggingService = loggingService;
            this.profileRepository = profileRepository;
        }

        public async Task Execute()
        {
            loggingService.Info("Shutting down schedulers...");
            // Standby stops triggers from firing; jobs already running carry on.
            await schedulerBuilder.GetSyncScheduler().Standby();
            var profiles = profileRepository.Select().ToList();

            var totalWaitTime = Stopwatch.StartNew();

            const int initialWaitTime = 5000;
            var currentWaitTime = initialWaitTime;

            var currentlyExecutingJobs = await this.GetCurrentlyExecutingJobs();
            while (currentlyExecutingJobs.Any())
            {
                var interruptedAJob = false;
                loggingService.Info("Jobs still running: {0}", string.Join(", ", currentlyExecutingJobs.Select(x => x.JobDetail.Key)));

                foreach (var job in currentlyExecutingJobs)
                {
                    var jobDataMap = job.JobDetail.JobDataMap;
                    var profileId = jobDataMap.GetString("ProfileId");
                    var pluginEntryName = jobDataMap.GetString("PluginJobEntryName");
                    // Profiles are read once, before the loop. Jobs whose profile or entry cannot
                    // be found, such as those without a PluginJobEntryName, are never interrupted
                    // here and are simply waited for.
                    var profile = profiles.FirstOrDefault(x => x.Id == profileId);
                    if (profile != null)
                    {
                        var entry = profile.GetSettingOf<IScheduledProfileSetting>().GetEntries().FirstOrDefault(x => x.Name.Equals(pluginEntryName));
                        if (entry != null)
                        {
                            // A cancelable entry is interrupted once total elapsed time reaches
                            // CancelableAfter; for example, 10000 is first met at the third poll,
                            // after sleeps of 5 and 10 seconds. A non-cancelable entry is
                            // interrupted only when currentWaitTime has reached MaxWaitTime.
                            if ((entry.Cancelable && totalWaitTime.ElapsedMilliseconds >= entry.CancelableAfter) || (!entry.Cancelable && currentWaitTime >= MaxWaitTime))
                            {
                                this.loggingService.Info("Stopping job '{0}' after {1}ms forcefully...", job.JobDetail.Key, totalWaitTime.ElapsedMilliseconds);
                                await job.Scheduler.Interrupt(job.JobDetail.Key);
                                currentWaitTime = initialWaitTime;
                                interruptedAJob = true;
                            }

                        }
                    }
                }

                this.loggingService.Info("Waiting {0} seconds...", Math.Min(currentWaitTime, MaxWaitTime) / 1000);
                Thread.Sleep(Math.Min(currentWaitTime, MaxWaitTime));
                if (!interruptedAJob)
                {
                    if (currentWaitTime < MaxWaitTime)
                    {
                        // The delay doubles through 5, 10, 20, 40 and 80 seconds, but each sleep
                        // is capped at 60 seconds. At 80 seconds a non-cancelable job is
                        // interrupted on the fifth poll, about 75 seconds in, and any interrupt
                        // resets the delay to 5 seconds for all jobs.
                        currentWaitTime = currentWaitTime * 2;
                    }
                }

                currentlyExecutingJobs = await this.GetCurrentlyExecutingJobs();
            }
        }

        private Task<IReadOnlyCollection<IJobExecutionContext>> GetCurrentlyExecutingJobs()
        {
            return schedulerBuilder.GetSyncScheduler().GetCurrentlyExecutingJobs();
        }
    }
}
