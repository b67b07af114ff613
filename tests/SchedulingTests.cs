/*
 * Exercises the scheduling side of the service through TestService: profiles are started through
 * the Startup kernel events and then checked through the jobs that registration reports, the lines
 * MemoryLog has captured and static probes on the test classes. Jobs run on Quartz and are keyed
 * by entry name, with the profile's unique id as their group. Because jobs run on scheduler
 * threads, tests wait on log lines with a time limit rather than sleeping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledClass;
using Jaltelix.Plugins.ServicePlugins;
using Jaltelix.Repository;
using Jaltelix.Scheduler;
using Quartz;
using WebCore.Kernel;
using WebCore.Logging;
using Xunit;
using static Jaltelix.Tests.TestService;

namespace Jaltelix.Tests
{
    public class SchedulingTests
    {
        /// <summary>
        /// Every profile built by ClassProfile carries ScheduledClassSettings, so the cast holds
        /// for them.
        /// </summary>
        private static ScheduledClassSettings Settings(Profile profile) => (ScheduledClassSettings)profile.Setting;

        /// <summary>
        /// Keeps the scheduled class settings but moves the profile to TestDataPlugin, whose job
        /// waits until cancelled, so tests can catch a job while it runs.
        /// </summary>
        private static Profile WaitingProfile(string name, ScheduledClassEntry entry)
        {
            var profile = ClassProfile(name, entry);
            profile.PluginId = TestDataPlugin.Id;
            return profile;
        }

        [Fact]
        public async Task ScheduledClassRunsOnItsCron()
        {
            using var service = new TestService();
            var entry = Entry("Every second", runImmediately: false);
            // A Quartz cron firing every second; the test waits at most ten seconds for two runs
            // of RecordingClass.
            entry.ScheduleCrons = new List<string> { "* * * * * ?" };
            var monthly = Entry("Monthly", runImmediately: false);
            // Four crons that do not fire during the test; they are only registered, and the log
            // shows each one's description in this order.
            monthly.ScheduleCrons = new List<string> { "0 15 10 ? * 6L", "0 15 10 ? * 6#3", "0 0 12 ? * L", "0 0 12 ? * 1-7/2" };
            var monthlyProfile = ClassProfile("Monthly", monthly);

            await service.Start(ClassProfile("Cron", entry), monthlyProfile);

            Assert.True(MemoryLog.WaitFor("RecordingClass ran", 2));
            Assert.True(MemoryLog.Contains("With cron trigger: Every second"));
            Assert.True(await service.Resolve<IScheduleRegistrationService>().IsJobScheduled(new JobKey("Monthly", monthlyProfile.UniqueProfileId.ToString())));
            Assert.True(MemoryLog.Contains("With cron trigger: At 10:15, on the last Friday of the month"));
            Assert.True(MemoryLog.Contains("With cron trigger: At 10:15, on the third Friday of the month"));
            Assert.True(MemoryLog.Contains("With cron trigger: At 12:00, only on Saturday"));
            Assert.True(MemoryLog.Contains("With cron trigger: At 12:00, every 2 days, days Sunday through Saturday"));
        }

        [Fact]
        public async Task ThrowingAndUnregisteredClassesAreLoggedAndLaterRunsGoOn()
        {
            using var service = new TestService();
            // Throwing fires every second, so a second run shows that the scheduler goes on after
            // the class threw.
            var throwing = Entry("Throwing", typeof(ThrowingClass), runImmediately: false);
            throwing.ScheduleCrons = new List<string> { "* * * * * ?" };

            // Unknown names typeof(string), which is no IScheduledClass; it runs immediately, and
            // its failure is logged by the job runner.
            await service.Start(ClassProfile("Faulty", throwing, Entry("Unknown", typeof(string))));

            Assert.True(MemoryLog.WaitFor("Job 'Throwing' took", 2));
            Assert.True(MemoryLog.WaitFor("Job 'Unknown' took"));
            Assert.True(MemoryLog.Contains("Error|Error while executing scheduled class of type 'Jaltelix.Tests.ThrowingClass'|thrown by ThrowingClass"));
            Assert.True(MemoryLog.Contains("Error|Error in ScheduledPluginJobRunner|Could not find type 'System.String'"));
        }

        [Fact]
        public async Task DisabledEntriesSettingsAndProfilesStayUnscheduledAndEntryCronsComeFirst()
        {
            using var service = new TestService();
            var off = Entry("Off", runImmediately: false);
            off.Enabled = false;
            var own = Entry("Own", runImmediately: false);
            own.ScheduleCrons = new List<string> { "0 0 1 * * ?" };
            // Off is disabled and must stay unscheduled, Own keeps its own 1:00 cron, and
            // Inherited has none and takes the profile's 2:00 cron.
            var mixed = ClassProfile("Mixed", off, own, Entry("Inherited", runImmediately: false));
            Settings(mixed).ScheduleCrons = new List<string> { "0 0 2 * * ?" };
            // Profiles disabled through their settings or on the profile itself give no jobs.
            var disabledSettings = ClassProfile("Disabled settings", Entry("A", runImmediately: false));
            Settings(disabledSettings).Enabled = false;
            var disabledProfile = ClassProfile("Disabled profile", Entry("B", runImmediately: false));
            disabledProfile.Enabled = false;
            var twin = ClassProfile("Twin", Entry("Own", runImmediately: false));
            // Twin's profile-wide cron is the same list as Own's, so its entry, also named Own, is
            // scheduled at 1:00 too; both Own jobs can exist because each is grouped under its own
            // profile id.
            Settings(twin).ScheduleCrons = own.ScheduleCrons;

            await service.Start(mixed, disabledSettings, disabledProfile, twin);
            var jobs = (await service.Resolve<IScheduleRegistrationService>().GetScheduledJobsInfo()).OrderBy(x => x.Name).ToList();

            Assert.Equal(new[] { "Inherited", "Own", "Own" }, jobs.Select(x => x.Name));
            // Sorted by name, Inherited comes at hour 2 and both Own jobs at hour 1, read as local
            // hours to match the hours written in the crons.
            Assert.Equal(new[] { 2, 1, 1 }, jobs.Select(x => x.NextRunTime.Value.ToLocalTime().Hour));
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 2)]
        public async Task ProfileAsOneTaskRunsEveryEntryInParallelUnlessDisallowed(bool allowParallel, int expectedConcurrent)
        {
            using var service = new TestService();
            // MaxConcurrent is static and keeps its value from earlier tests, so it is reset here.
            RecordingClass.MaxConcurrent = 0;
            var profile = ClassProfile("Group", Entry("One"), Entry("Two"));
            // The profile runs its two entries as one grouped job, started at once.
            Settings(profile).RunAllEntriesAsOneTask = true;
            Settings(profile).RunImmediately = true;
            Settings(profile).AllowParallelExecution = allowParallel;

            await service.Start(profile);

            Assert.True(MemoryLog.WaitFor("Grouped Job 'Group' took"));
            Assert.True(MemoryLog.Contains("Starting grouped job 'Group' => One, Two"));
            Assert.Equal(2, MemoryLog.All().Count(x => x.Contains("RecordingClass ran")));
            // Each run lasts at least 100 ms, long enough for parallel runs to overlap; the
            // expectation is capped at the processor count, so a one-processor machine expects
            // one.
            Assert.Equal(Math.Min(expectedConcurrent, Environment.ProcessorCount), RecordingClass.MaxConcurrent);
        }

        [Fact]
        public async Task RunImmediatelyRunsAnEntryWithoutCronOnce()
        {
            using var service = new TestService();

            await service.Start(ClassProfile("Now", Entry("Now")));

            Assert.True(MemoryLog.WaitFor("Job 'Now' took"));
            // After its single immediate run, the job stays registered but has no next fire time.
            Assert.Null((await service.Resolve<IScheduleRegistrationService>().GetScheduledJobsInfo()).Single().NextRunTime);
        }

        [Fact]
        public async Task ChainedJobsStartWhenTheirTriggerEndsAndUnknownTargetsAreSkipped()
        {
            using var service = new TestService();
            var after = Entry("After", runImmediately: false);
            // Only a task name is given, and After lives in the same profile as Hello; the test
            // expects After to start once Hello ends.
            after.TriggerOnEntry = new ScheduledTaskIdentifierGroup(new ScheduledTaskIdentifier { TaskName = "Hello" });
            var first = ClassProfile("First", Entry("Hello", runImmediately: false), after);
            var next = Entry("Next", runImmediately: false);
            // Next, in another profile, names both First's id and Hello.
            next.TriggerOnEntry = new ScheduledTaskIdentifierGroup(new ScheduledTaskIdentifier(first.UniqueProfileId.ToString(), "Hello"));
            var whole = ClassProfile("Whole", Entry("Part"));
            Settings(whole).RunAllEntriesAsOneTask = true;
            var afterWhole = Entry("AfterWhole", runImmediately: false);
            // Naming only a profile id chains on the whole grouped job of Whole.
            afterWhole.TriggerOnEntry = new ScheduledTaskIdentifierGroup(new ScheduledTaskIdentifier(whole.UniqueProfileId.ToString()));
            var never = Entry("Never", runImmediately: false);
            // Missing is no entry of Whole, so Never is skipped with a log line and never starts.
            never.TriggerOnEntry = new ScheduledTaskIdentifierGroup(new ScheduledTaskIdentifier(whole.UniqueProfileId.ToString(), "Missing"));
            await service.Start(first, whole, ClassProfile("Chained", next, afterWhole, never));
            var registration = service.Resolve<IScheduleRegistrationService>();

            // Runs only Hello of First, then all of Whole with no entry name.
            await registration.RunPlugin(first, "Hello");
            await registration.RunPlugin(whole, null);

            Assert.True(MemoryLog.WaitFor("Starting job 'After'"));
            Assert.True(MemoryLog.WaitFor("Starting job 'Next'"));
            Assert.True(MemoryLog.WaitFor("Starting job 'AfterWhole'"));
            Assert.True(MemoryLog.Contains($"Profile with UniqueId {whole.UniqueProfileId} does not contain an entry with the name Missing"));
            Assert.False(MemoryLog.Contains("Starting job 'Never'"));
        }

        [Fact]
        public async Task RegisterAllPluginsGoesOnPastAProfileWhosePluginIsMissing()
        {
            using var service = new TestService();
            await service.Start();
            var repository = service.Resolve<IRepository<Profile>>();
            // Both profiles go straight into the repository after startup, so nothing has
            // scheduled them yet.
            repository.Insert(ClassProfile("Missing plugin", Entry("Lost")), ClassProfile("Present", Entry("Found")));
            // Gives the first profile the repository returns a plugin id that no plug-in has.
            repository.Select().First().PluginId = Guid.NewGuid();

            await service.Resolve<IScheduleRegistrationService>().RegisterAllPlugins();

            Assert.True(MemoryLog.Contains("Could not find a plugin with Id"));
            // Registration logs the missing plug-in and still schedules the other profile's single
            // entry.
            Assert.Single(await service.Resolve<IScheduleRegistrationService>().GetScheduledJobsInfo());
        }

        [Fact]
        public async Task ScheduleManagementRegistersRunsReportsAndDeregisters()
        {
            using var service = new TestService();
            await service.Start();
            var profile = WaitingProfile("Managed", Entry("Wait", runImmediately: false));
            service.Resolve<IRepository<Profile>>().Insert(profile);
            var registration = service.Resolve<IScheduleRegistrationService>();
            var key = new JobKey("Wait", profile.UniqueProfileId.ToString());

            // The profile was inserted after startup, so it is registered by hand; RunPlugin then
            // starts Wait, which blocks until it is cancelled.
            await registration.RegisterPlugin(profile);
            await registration.RunPlugin(profile, "Wait");
            Assert.True(MemoryLog.WaitFor("TestDataJob waits"));

            var info = (await registration.GetScheduledJobsInfo()).Single();
            Assert.Equal(("Wait", profile.UniqueProfileId.ToString(), true), (info.Name, info.Group, info.IsRunning));
            Assert.True(await registration.IsJobRunning(key));
            // Interrupting through the Quartz scheduler cancels the job's token; TestDataJob then
            // waits its extra half second and ends.
            await service.Resolve<ISchedulerBuilder>().GetSyncScheduler().Interrupt(key);
            Assert.True(MemoryLog.WaitFor("Job 'Wait' took"));

            await registration.DeregisterPlugin(profile);
            Assert.False(await registration.IsJobScheduled(key));
            await registration.RegisterPlugin(profile);
            Assert.True(await registration.IsJobScheduled(key));
            // Registering a disabled profile removes its jobs instead of adding them.
            profile.Enabled = false;
            await registration.RegisterPlugin(profile);
            Assert.False(await registration.IsJobScheduled(key));
        }

        [Fact]
        public async Task ServicePluginsStartForEnabledProfilesAndStopOneByOneOrAtShutdown()
        {
            using var service = new TestService();
            // Disposed is static, so names left by earlier tests are cleared first.
            TestServicePlugin.Disposed.Clear();
            Profile ServiceProfile(string name, bool enabled) => new Profile { UniqueProfileId = Guid.NewGuid(), Name = name, PluginId = TestServicePlugin.Id, Setting = new TestServiceSetting(), Enabled = enabled };
            var one = ServiceProfile("One", true);
            var off = ServiceProfile("Off", false);
            await service.Start(one, ServiceProfile("Two", true), off, ServiceProfile("Faulty", true));
            var context = service.Resolve<IServicePluginContext>();

            context.StopService(one);
            Assert.Equal(new[] { "One" }, TestServicePlugin.Disposed);
            // A stopped service is no longer tracked and Off was never started, so stopping either
            // throws.
            Assert.Throws<KeyNotFoundException>(() => context.StopService(one));
            Assert.Throws<KeyNotFoundException>(() => context.StopService(off));

            await service.Resolve<IShutdownService>().Shutdown();
            // The names are compared sorted. Faulty's Dispose records its name before throwing,
            // and the error is logged while Two is still disposed.
            Assert.Equal(new[] { "Faulty", "One", "Two" }, TestServicePlugin.Disposed.OrderBy(x => x));
            Assert.True(MemoryLog.Contains("Error|Error disposing service|thrown by Faulty"));
        }

        [Fact]
        public async Task ShutdownPutsTheSchedulerOnStandbyAndInterruptsCancelableJobs()
        {
            using var service = new TestService();
            var entry = Entry("Wait");
            // CancelableAfter 0 lets shutdown interrupt this job.
            entry.CancelableAfter = 0;
            var profile = WaitingProfile("Waiting", entry);
            await service.Start(profile);
            Assert.True(MemoryLog.WaitFor("TestDataJob waits"));

            await service.Resolve<IShutdownService>().Shutdown();

            Assert.True(service.Resolve<ISchedulerBuilder>().GetSyncScheduler().InStandbyMode);
            // Exactly one stop line, naming the job key as group.name.
            Assert.Single(MemoryLog.All(), x => x.Contains($"Stopping job '{profile.UniqueProfileId}.Wait'"));
            // The line is checked without waiting, so the test expects Shutdown to return only
            // after the interrupted job has ended, its half-second finally delay included.
            Assert.True(MemoryLog.Contains("Job 'Wait' took"));
        }

        [Fact]
        public async Task EachShutdownTaskFailureIsLoggedAndTheOthersStillRun()
        {
            using var service = new TestService();
            var last = new ShutdownProbe(null);
            var shutdown = new ShutdownService(new IShutdownTask[] { new ShutdownProbe(new InvalidOperationException("stuck")), last }, service.Resolve<ILoggingService>());

            await shutdown.Shutdown();

            Assert.True(last.Ran);
            Assert.True(MemoryLog.Contains("Could not shutdown application correctly with task: ShutdownProbe, message: stuck"));
        }

        private sealed class ShutdownProbe : IShutdownTask
        {
            private readonly Exception failure;

            public ShutdownProbe(Exception failure) => this.failure = failure;

            public bool Ran { get; private set; }

            public Task Execute()
            {
                Ran = true;
                // A null failure gives a completed task; otherwise the task is faulted rather than
                // the call throwing.
                return failure == null ? Task.CompletedTask : Task.FromException(failure);
            }
        }
    }
}
