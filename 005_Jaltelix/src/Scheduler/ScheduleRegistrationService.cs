/*
 * Keeps the Quartz scheduler in step with the stored profiles. Each enabled profile whose plugin
 * is a scheduled plugin becomes one or more durable jobs, each with cron triggers and dependency
 * listeners, and disabled profiles or entries are removed again. The public methods load profiles,
 * plugins and the scheduler, find the plugin by PluginId and hand off to RegisterProfile or
 * DeregisterProfile. Job keys follow one scheme throughout: the group is the profile's
 * UniqueProfileId, and the name is that id again in single-task mode or the entry name otherwise.
 * RunPlugin, the status queries and UnscheduleTask rebuild keys the same way to find the jobs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Jaltelix.Configuration;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Profiles;
using Jaltelix.Repository;
using CronExpressionDescriptor;
using Quartz;
using Quartz.Impl.Matchers;
using WebCore.Logging;

namespace Jaltelix.Scheduler
{
    /// <summary>
    /// Keeps no state of its own beyond the injected services. The register and deregister entry
    /// points call the repository, the plugin context and the scheduler builder again on each call
    /// rather than caching their results.
    /// </summary>
    public class ScheduleRegistrationService : IScheduleRegistrationService
    {

        private readonly IRepository<Profile> profileRepository;

        private readonly IPluginContext pluginContext;

        private readonly ISchedulerBuilder schedulerBuilder;

        private readonly ILoggingService loggingService;

        private readonly IJaltelixConfiguration jaltelixConfiguration;

        public ScheduleRegistrationService(
            ISchedulerBuilder schedulerBuilder,
            ILoggingService loggingService,
            IRepository<Profile> profileRepository,
            IPluginContext pluginContext,
            IJaltelixConfiguration jaltelixConfiguration)
        {
            this.schedulerBuilder = schedulerBuilder;
            this.loggingService = loggingService;
            this.profileRepository = profileRepository;
            this.pluginContext = pluginContext;
            this.jaltelixConfiguration = jaltelixConfiguration;
        }

        /// <summary>
        /// Asks the scheduler whether a job with this key is stored. Jobs built here are stored
        /// durably, so this stays true for a registered job even when it has no triggers.
        /// </summary>
        public Task<bool> IsJobScheduled(JobKey jobKey)
        {
            var scheduler = schedulerBuilder.GetSyncScheduler();

            return scheduler.CheckExists(jobKey);
        }

        /// <summary>
        /// Compares name and group as strings against the jobs executing on this scheduler right
        /// now. A job that is stored but idle gives false.
        /// </summary>
        public async Task<bool> IsJobRunning(JobKey jobKey)
        {
            var scheduler = schedulerBuilder.GetSyncScheduler();
            var running = await scheduler.GetCurrentlyExecutingJobs();

            return running.Any(x => x.JobDetail.Key.Name.Equals(jobKey.Name) && x.JobDetail.Key.Group.Equals(jobKey.Group));

        }

        /// <summary>
        /// Registers only profiles flagged Enabled; disabled ones are skipped, not deregistered.
        /// The full list, disabled profiles included, is passed on so dependency triggers can be
        /// checked against any profile. A missing plugin is logged and that profile skipped. An
        /// exception from RegisterProfile, such as the StartSchedulers check, ends the loop for all
        /// remaining profiles.
        /// </summary>
        public async Task RegisterAllPlugins()
        {
            var profiles = profileRepository.Select().ToList();
            var plugins = pluginContext.GetPlugins().ToList();
            var scheduler = schedulerBuilder.GetSyncScheduler();

            var ps = profiles.Where(x => x.Enabled).ToList();
            foreach (var profile in ps)
            {
                var plugin = plugins.FirstOrDefault(x => x.PluginId == profile.PluginId);
                if (plugin == null)
                {
                    loggingService.Error("Could not find a plugin with Id {0}, did you add the correct DLL to the output folder?", profile.PluginId);
                    continue;
                }
                // Awaited one at a time, so each profile's jobs and listeners are in place before
                // the next profile starts.
                await RegisterProfile(plugin, profile, profiles, scheduler);
            }



        }

        /// <summary>
        /// Applies one profile's current Enabled flag: enabled profiles are registered again and
        /// disabled ones are removed. Registering again replaces existing jobs, because ScheduleJob
        /// is called with replace set to true.
        /// </summary>
        public Task RegisterPlugin(Profile profile)
        {
            var profiles = profileRepository.Select().ToList();
            var plugins = pluginContext.GetPlugins().ToList();
            var scheduler = schedulerBuilder.GetSyncScheduler();

            var plugin = plugins.FirstOrDefault(x => x.PluginId == profile.PluginId);
            if (plugin == null)
            {
                loggingService.Error("Could not find a plugin with Id {0}, did you add the correct DLL to the output folder?", profile.PluginId);
                return Task.CompletedTask;
            }

            if (profile.Enabled)
            {
                return RegisterProfile(plugin, profile, profiles, scheduler);

            }
            return DeregisterProfile(plugin, profile, profiles, scheduler);
        }

        /// <summary>
        /// Removes a profile's jobs and listeners whatever its Enabled flag says.
        /// </summary>
        public Task DeregisterPlugin(Profile profile)
        {
            var profiles = profileRepository.Select().ToList();
            var plugins = pluginContext.GetPlugins().ToList();
            var scheduler = schedulerBuilder.GetSyncScheduler();

            var plugin = plugins.FirstOrDefault(x => x.PluginId == profile.PluginId);
            if (plugin == null)
            {
                loggingService.Error("Could not find a plugin with Id {0}, did you add the correct DLL to the output folder?", profile.PluginId);
                return Task.CompletedTask;
            }

            return DeregisterProfile(plugin, profile, profiles, scheduler);
        }

        /// <summary>
        /// Fires an existing job now, outside its cron schedule, under the key RegisterProfile gave
        /// it; only the key is built here, not the job. Disabled profiles, and plugins that are not
        /// scheduled plugins, return with nothing logged.
        /// </summary>
        public async Task RunPlugin(Profile profile, string taskName)
        {
            var plugins = pluginContext.GetPlugins().ToList();
            var scheduler = schedulerBuilder.GetSyncScheduler();

            var plugin = plugins.FirstOrDefault(x => x.PluginId == profile.PluginId);
            if (plugin == null)
            {
                loggingService.Error("Could not find a plugin with Id {0}, did you add the correct DLL to the output folder?", profile.PluginId);
                return;
            }

            if (profile.Enabled)
            {
                if (!(plugin is IScheduledPlugin scheduledPlugin))
                    return;

                JobKey jobKey;
                // In single-task mode taskName is ignored and the whole profile job fires.
                if (profile.GetSettingOf<IScheduledProfileSetting>().RunAllEntriesAsOneTask)
                {
                    jobKey = new JobKey(GetJobName(profile), GetJobGroup(profile));
                    loggingService.Info("Running profile {0} immediately... !!", profile.Name);
                }
                else
                {
                    //get task from name
                    var scheduledTask = scheduledPlugin.GetScheduledTasks(profile).FirstOrDefault(x => x.JobEntry.Name.Equals(taskName, StringComparison.Ordinal));
                    // taskName must match an entry name exactly, with ordinal comparison; on no
                    // match the run is logged as an error and nothing fires.
                    if (scheduledTask == null)
                    {
                        loggingService.Error("Could not find a scheduled task with Name {0}, for profile with Id {1}?", taskName, profile.PluginId);
                        return;
                    }

                    // Example: entry "Backup" in a profile with UniqueProfileId G, per-entry mode,
                    // gives a key with name "Backup" in group G.
                    jobKey = new JobKey(GetJobName(profile, scheduledTask.JobEntry.Name), GetJobGroup(profile));
                    loggingService.Info("Running task {0} for profile {1} immediately... !!", taskName, profile.Name);
                }

                await scheduler.TriggerJob(jobKey);
            }


        }

        /// <summary>
        /// Builds one info object per stored job key across all groups. The executing jobs are
        /// fetched once and shared, so no lookup has to query them again. The per-key calls are
        /// awaited one after another.
        /// </summary>
        public async Task<IEnumerable<ScheduledJobInfo>> GetScheduledJobsInfo()
        {
            var scheduler = schedulerBuilder.GetSyncScheduler();

            //get all jobs
            var keys = await scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup());
            var existing = keys.ToList();

            //get actually executing jobs
            var running = await scheduler.GetCurrentlyExecutingJobs();
            var executingJobs = running.ToList();

            var returnList = new List<ScheduledJobInfo>();

            foreach (var jobKey in existing)
            {
                returnList.Add(await CreateScheduledJobInfo(jobKey, executingJobs, scheduler));
            }

            return returnList;
        }

        /// <summary>
        /// In single-task mode the name is the UniqueProfileId text, so name and group are equal;
        /// ValidateTriggerKey reads that equality as "the whole profile". In per-entry mode the
        /// name is taskName, and leaving the default gives an empty job name.
        /// </summary>
        public string GetJobName(Profile profile, string taskName = "")
        {
            return profile.GetSettingOf<IScheduledProfileSetting>().RunAllEntriesAsOneTask ? profile.UniqueProfileId.ToString() : taskName;
        }

        /// <summary>
        /// Every job of one profile shares this group, so entry names only need to be unique within
        /// a profile.
        /// </summary>
        public string GetJobGroup(Profile profile)
        {
            return profile.UniqueProfileId.ToString();
        }

        /// <summary>
        /// Steps in order: the plugin type check, then the profile-level Enabled setting, where
        /// null counts as enabled. Next comes the global StartSchedulers switch, which throws
        /// rather than returning. Last, plugin.Initialize runs; if it fails, the error is logged
        /// and registration ends. Only tasks whose entry is enabled are scheduled. In per-entry
        /// mode the remaining tasks are unscheduled, so registering again drops entries that were
        /// turned off.
        /// </summary>
        private async Task RegisterProfile(IPlugin abstractPlugin, Profile profile, List<Profile> profiles, IScheduler scheduler)
        {
            if (!(abstractPlugin is IScheduledPlugin plugin))
                return;

            //now we need just the enabled task entries in this profile
            var profileSettings = profile.GetSettingOf<IScheduledProfileSetting>();

            //if the plugin is one, but we don't want it to be disabled... just ignore
            var enabled = profileSettings.Enabled ?? true;
            if (!enabled)
                return;

            // An entry whose Enabled is null counts as enabled. The query is lazy and is evaluated
            // again each time Contains runs below.
            var enabledEntries = profileSettings.GetEntries()
                .Where(x => x.Enabled == null || x.Enabled.GetValueOrDefault())
                .Select(x => x.Name);



            // Comes after the enabled checks, so a disabled profile returns quietly even while
            // schedulers are off globally.
            if (!jaltelixConfiguration.Core.StartSchedulers) {
                throw new InvalidOperationException("Cannot schedule any plugins because the scheduler has been globally disabled in 'Core.StartSchedulers'");
            }
            try
            {

                await plugin.Initialize(profile);
            }
            catch (Exception ex)
            {

                loggingService.Error("Scheduling for profile failed on initialization of profile '{0}': {1}", ex, profile.Name, ex.Message);
                return;
            }

            // Tasks are split by whether their entry name is among the enabled names. A task whose
            // name has no entry in the settings at all lands in the deregister list.
            var scheduledTasks = plugin.GetScheduledTasks(profile).Where(x => enabledEntries.Contains(x.JobEntry.Name)).ToList();
            var scheduledTasksToDeregister = plugin.GetScheduledTasks(profile).Where(x => !enabledEntries.Contains(x.JobEntry.Name)).ToList();

            if (profileSettings.RunAllEntriesAsOneTask)
            {
                //only schedule it as a whole
                loggingService.Info("Scheduling for profile '{0}' as a single task: {1}", profile.Name, string.Join(", ", scheduledTasks.Select(x => x.JobEntry.Name)));

                //add all the entries to the job data to the job, as an array
                var data = new Dictionary<string, object>
                {
                    ["PluginJobTasks"] = scheduledTasks,
                    ["PluginId"] = profile.PluginId,
                    ["ProfileId"] = profile.Id
                };

                // One durable job stands for the whole profile and carries the enabled tasks in
                // its data map under "PluginJobTasks". Because it is durable it stays stored
                // without triggers, for instance when no crons are set and it runs only by
                // dependency or by hand.
                var pluginJob = JobBuilder.Create<ScheduledPluginJobGroupRunner>()
                    .WithIdentity(GetJobName(profile), GetJobGroup(profile))
                    .SetJobData(new JobDataMap((IDictionary<string, object>)data))
                    .StoreDurably()
                    .Build();
                // The trigger group is the job key's string form, group then name joined by a dot;
                // for example, G and G give "G.G".
                var triggers = GetCronTriggers(profileSettings.ScheduleCrons, pluginJob.Key.ToString()).ToList();

                //check specific triggers
                var jobKey = new ScheduledTaskIdentifier(GetJobName(profile), GetJobGroup(profile));
                if (profileSettings.TriggerOnEntry != null)
                {
                    RegisterListeners(profileSettings.TriggerOnEntry, profiles, profile, scheduler, jobKey);
                }

                // With replace set to true, scheduling a profile that is already registered
                // overwrites its job and triggers instead of failing on the duplicate key.
                await scheduler.ScheduleJob(pluginJob, triggers, true);

                // Fires once right away, in addition to the cron triggers just stored.
                if (profileSettings.RunImmediately)
                {
                    loggingService.Info("     !! Running it immediately... !!");
                    await scheduler.TriggerJob(pluginJob.Key);
                }
            }
            else
            {
                // Per-entry mode: each enabled entry becomes its own job, so entries run and fail
                // independently.
                loggingService.Info("Scheduling for profile '{0}': {1}", profile.Name, string.Join(", ", scheduledTasks.Select(x => x.JobEntry.Name)));

                foreach (var scheduledTask in scheduledTasks)
                {
                    loggingService.Info("   - Scheduling task: {0}", scheduledTask.JobEntry.Name);

                    //now, scheduled it as existent
                    var data = new Dictionary<string, object>
                    {
                        ["PluginJobEntryName"] = scheduledTask.JobEntry.Name,
                        ["PluginJobType"] = scheduledTask.JobType,
                        ["PluginId"] = profile.PluginId,
                        ["ProfileId"] = profile.Id
                    };

                    // The job is named after the entry and placed in the profile group. Its data
                    // names the entry and its job type instead of carrying a task list.
                    var pluginJob = JobBuilder.Create<ScheduledPluginJobRunner>()
                        .WithIdentity(GetJobName(profile, scheduledTask.JobEntry.Name), GetJobGroup(profile))
                        .SetJobData(new JobDataMap((IDictionary<string, object>)data))
                        .StoreDurably()
                        .Build();
                    // The entry's own crons take precedence. The profile's crons apply only when
                    // the entry's list is null, so an empty list on the entry means no cron
                    // triggers.
                    var triggers = GetCronTriggers(scheduledTask.JobEntry.ScheduleCrons ?? profileSettings.ScheduleCrons, pluginJob.Key.ToString()).ToList();


                    //check specific triggers
                    if (scheduledTask.JobEntry.TriggerOnEntry != null)
                    {
                        //need the job key of the one we're registering now
                        var jobKey = new ScheduledTaskIdentifier(GetJobGroup(profile), scheduledTask.JobEntry.Name);

                        RegisterListeners(scheduledTask.JobEntry.TriggerOnEntry, profiles, profile, scheduler, jobKey);
                    }
                    // Replaces any earlier job with the same entry name, as in single-task mode.
                    await scheduler.ScheduleJob(pluginJob, triggers, true);

                    if (scheduledTask.JobEntry.RunImmediately)
                    {
                        loggingService.Info("     !! Running it immediately... !!");
                        await scheduler.TriggerJob(pluginJob.Key);
                    }
                }

                //deregister the entries that are disabled
                loggingService.Info("Unscheduling for profile '{0}': {1}", profile.Name, string.Join(", ", scheduledTasksToDeregister.Select(x => x.JobEntry.Name)));

                // Removes jobs and listeners of entries disabled in settings; UnscheduleTask does
                // nothing for an entry that was never scheduled.
                foreach (var scheduledTask in scheduledTasksToDeregister)
                {
                    await UnscheduleTask(profile, profiles, scheduler, scheduledTask);
                }
            }

        }

        /// <summary>
        /// Undoes RegisterProfile without looking at the Enabled flags or at StartSchedulers. In
        /// per-entry mode only tasks whose entries are currently enabled are unscheduled here;
        /// entries disabled in settings are handled by the cleanup loop in RegisterProfile.
        /// </summary>
        private async Task DeregisterProfile(IPlugin abstractPlugin, Profile profile, List<Profile> profiles, IScheduler scheduler)
        {
            if (!(abstractPlugin is IScheduledPlugin plugin))
                return;


            var profileSettings = profile.GetSettingOf<IScheduledProfileSetting>();

            var enabledEntries = profileSettings.GetEntries()
                .Where(x => x.Enabled == null || x.Enabled.GetValueOrDefault())
                .Select(x => x.Name);


            var scheduledTasks = plugin.GetScheduledTasks(profile).Where(x => enabledEntries.Contains(x.JobEntry.Name)).ToList();

            if (profileSettings.RunAllEntriesAsOneTask)
            {
                //always is everyone or no one, so remove the whole thing
                loggingService.Info("Unscheduling for profile '{0}' as a single task: {1}", profile.Name, string.Join(", ", scheduledTasks.Select(x => x.JobEntry.Name)));

                var scheduledJobKey = new JobKey(GetJobName(profile), GetJobGroup(profile));

                //de register triggers
                if (profileSettings.TriggerOnEntry != null)
                {
                    //need the job key of the one we're registering now
                    var jobKey = new ScheduledTaskIdentifier(GetJobName(profile), GetJobGroup(profile));

                    DeregisterListeners(profileSettings.TriggerOnEntry, profiles, profile, scheduler, jobKey);
                }


                // Checking existence first makes removing a never-scheduled profile a no-op. Both
                // the running and the idle branch delete the job, and DeleteJob also removes its
                // triggers.
                if (await IsJobScheduled(scheduledJobKey))
                {
                    if (await IsJobRunning(scheduledJobKey))
                    {
                        await scheduler.DeleteJob(scheduledJobKey);
                    }
                    else
                    {
                        await scheduler.DeleteJob(scheduledJobKey);
                    }
                }

            }
            else
            {
                loggingService.Info("Unscheduling for profile '{0}': {1}", profile.Name, string.Join(", ", scheduledTasks.Select(x => x.JobEntry.Name)));

                foreach (var scheduledTask in scheduledTasks)
                {
                    await UnscheduleTask(profile, profiles, scheduler, scheduledTask);

                }

            }

        }

        /// <summary>
        /// Removes one entry's dependency listeners and then its job, keyed by entry name within
        /// the profile group.
        /// </summary>
        private async Task UnscheduleTask(Profile profile, List<Profile> profiles, IScheduler scheduler, PluginScheduledTask scheduledTask)
        {
            loggingService.Info("   - Unscheduling task: {0}", scheduledTask.JobEntry.Name);

            var scheduledTaskKey = new JobKey(GetJobName(profile, scheduledTask.JobEntry.Name), GetJobGroup(profile));

            //de register triggers
            if (scheduledTask.JobEntry.TriggerOnEntry != null)
            {
                //need the job key of the one we're registering now
                var jobKey = new ScheduledTaskIdentifier(GetJobGroup(profile), scheduledTask.JobEntry.Name);

                // Listeners are removed by the Name of a freshly built ProfileJobListener, so
                // removal depends on that Name matching the Name of the listener added at
                // registration.
                DeregisterListeners(scheduledTask.JobEntry.TriggerOnEntry, profiles, profile, scheduler, jobKey);
            }


            // Same as for the whole-profile job: nothing happens when the key is not stored, and
            // otherwise the job is deleted whether or not it is running.
            if (await IsJobScheduled(scheduledTaskKey))
            {
                if (await IsJobRunning(scheduledTaskKey))
                {
                    await scheduler.DeleteJob(scheduledTaskKey);
                }
                else
                {
                    await scheduler.DeleteJob(scheduledTaskKey);
                }
            }
        }

        /// <summary>
        /// Checks that a dependency identifier names something real. An equal group and task name
        /// means a whole profile: the group must be a Guid of a known profile that runs as one task
        /// when enabled. An empty group means an entry of the current profile. Any other group is a
        /// profile id, and the task name must be one of that profile's entries. Names are
        /// case-sensitive. A group that is not a Guid makes Guid.Parse throw instead of returning
        /// false.
        /// </summary>
        [SuppressMessage("ReSharper", "CanSimplifyDictionaryLookupWithTryAdd", Justification = "Trust me, we're making sure it works first, and has identifier.")]
        private bool ValidateTriggerKey(ScheduledTaskIdentifier jobKey, List<Profile> profiles, Profile currentProfile)
        {
            //validate that an existing job entry with that name exists, or a whole job with that group... _if_ it's enabled

            //job doesn't have a "task name", so it means it's all the entries
            if (jobKey.GroupName == jobKey.TaskName)
            {
                var profileKey = Guid.Parse(jobKey.GroupName);
                var profileToCheck = profiles.FirstOrDefault(x => x.UniqueProfileId == profileKey);
                if (profileToCheck == null)
                {
                    loggingService.Error("Could not find a profile for triggering with UniqueId {0}. Make sure you have the correct key.", jobKey.GroupName);
                    return false;
                }
                // A disabled target profile passes this check even if it runs per entry.
                if (profileToCheck.Enabled && !profileToCheck.GetSettingOf<IScheduledProfileSetting>().RunAllEntriesAsOneTask)
                {
                    loggingService.Error("Profile with UniqueId {0} does not run as an entire group. You cannot trigger on an entire group without setting RunAllEntriesAsOneTask to true.", jobKey.GroupName);
                    return false;
                }
            }
            else if (string.IsNullOrEmpty(jobKey.GroupName))
            {
                // Searches the current profile's settings entries, whether enabled or not.
                var existing = currentProfile.GetSettingOf<IScheduledProfileSetting>().GetEntries().FirstOrDefault(x => x.Name == jobKey.TaskName);
                if (existing == null)
                {
                    loggingService.Error("Profile with UniqueId {0} does not contain an entry with the name {1}. Make sure you have the correct entry name (these names are case-sensitive)", currentProfile.UniqueProfileId, jobKey.TaskName);
                    return false;
                }
            }
            else
            {
                var profileKey = Guid.Parse(jobKey.GroupName);
                var profileToCheck = profiles.FirstOrDefault(x => x.UniqueProfileId == profileKey);
                if (profileToCheck == null)
                {
                    loggingService.Error("Could not find a profile for triggering with UniqueId {0}. Make sure you have the correct key.", jobKey.GroupName);
                    return false;
                }
                // All is true for a profile with no entries, so that case is rejected too.
                if (profileToCheck.GetSettingOf<IScheduledProfileSetting>().GetEntries().All(x => x.Name != jobKey.TaskName))
                {
                    loggingService.Error("Profile with UniqueId {0} does not contain an entry with the name {1}. Make sure you have the correct entry name (these names are case-sensitive)", profileToCheck.UniqueProfileId, jobKey.TaskName);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one ProfileJobListener per valid identifier, bound to jobKey, the job being
        /// registered. Invalid identifiers are logged by ValidateTriggerKey and skipped, and the
        /// job is still scheduled with its cron triggers.
        /// </summary>
        private void RegisterListeners(ScheduledTaskIdentifierGroup triggers, List<Profile> profiles, Profile profile, IScheduler scheduler, ScheduledTaskIdentifier jobKey)
        {
            foreach (var eachTrigger in triggers.Identifiers)
            {
                if (ValidateTriggerKey(eachTrigger, profiles, profile))
                {
                    loggingService.Info(" => With dependecy trigger: {0}", eachTrigger);

                    var clrdJobKey = string.IsNullOrEmpty(eachTrigger.GroupName) ? eachTrigger.GetQuartzJobKey(GetJobGroup(profile)) : eachTrigger.GetQuartzJobKey();

                    // The listener is attached only to the job named by the trigger identifier;
                    // when that identifier has no group it is resolved against this profile's job
                    // group, so a finishing entry of the same profile can start this job.
                    scheduler.ListenerManager.AddJobListener((IJobListener)new ProfileJobListener(jobKey, eachTrigger), KeyMatcher<JobKey>.KeyEquals(clrdJobKey));
                }

            }
        }

        /// <summary>
        /// Runs the same validation as registration. An identifier that no longer validates, for
        /// example because its target profile was deleted, is skipped, and its listener is not
        /// removed.
        /// </summary>
        private void DeregisterListeners(ScheduledTaskIdentifierGroup triggers, List<Profile> profiles, Profile profile, IScheduler scheduler, ScheduledTaskIdentifier jobKey)
        {
            foreach (var eachTrigger in triggers.Identifiers)
            {
                if (ValidateTriggerKey(eachTrigger, profiles, profile))
                {
                    loggingService.Info(" => With dependecy trigger: {0}", eachTrigger);
                    scheduler.ListenerManager.RemoveJobListener(new ProfileJobListener(jobKey, eachTrigger).Name);
                }
            }
        }

        /// <summary>
        /// Builds one cron trigger per expression and logs a 24-hour readable description of each.
        /// A null list gives no triggers, so the durable job is stored without a schedule. An
        /// invalid expression makes CronScheduleBuilder.CronSchedule throw, and the exception
        /// passes to the caller.
        /// </summary>
        private IEnumerable<ITrigger> GetCronTriggers(List<string> crons, string name)
        {
            if (crons == null)
                return new List<ITrigger>();

            var triggers = new List<ITrigger>();

            foreach (var cron in crons)
            {
                loggingService.Info(" => With cron trigger: {0}", ExpressionDescriptor.GetDescription(cron, new Options
                {
                    Use24HourTimeFormat = true
                }));

                // The trigger name is the cron string's hash code inside a group named after the
                // job's key, so two equal cron strings in one list give the same trigger identity,
                // while equal crons of same-named entries in other profiles do not. String hash codes
                // are not stable across processes on every runtime, so these names should not be
                // stored or compared between runs.
                var trigger = TriggerBuilder.Create()
                    .WithIdentity(cron.GetHashCode().ToString(CultureInfo.InvariantCulture), name)
                    .WithSchedule(CronScheduleBuilder.CronSchedule(cron)
                        .WithMisfireHandlingInstructionIgnoreMisfires())
                    .StartNow()
                    .Build();
                triggers.Add(trigger);

            }

            return triggers;
        }

        /// <summary>
        /// Finds the running state by ordinal name and group match in the prefetched list.
        /// NextRunTime comes from the executing context when the job is running; otherwise it is
        /// the first trigger's next fire time, or null for a job without triggers. With several
        /// crons it is the first trigger's time, not the earliest.
        /// </summary>
        private static async Task<ScheduledJobInfo> CreateScheduledJobInfo(JobKey jobKey, IList<IJobExecutionContext> running, IScheduler scheduler)
        {
            var runningJob = running.FirstOrDefault(y => y.JobDetail.Key.Name.Equals(jobKey.Name, StringComparison.Ordinal) && y.JobDetail.Key.Group.Equals(jobKey.Group, StringComparison.Ordinal));
            var triggers = await scheduler.GetTriggersOfJob(jobKey);

            return new ScheduledJobInfo
            {
                Name = jobKey.Name,
                Group = jobKey.Group,
                IsRunning = runningJob != null,
                NextRunTime = runningJob?.NextFireTimeUtc ?? (triggers.Count <= 0 ? null : triggers.First().GetNextFireTimeUtc())
            };
        }
    }

}
