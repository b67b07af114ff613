/*
 * Covers the service as a whole: a real process started and stopped with SIGINT, the debug switch,
 * profile sync at startup, logging levels and targets, the order of extra NLog configurations,
 * sanity check results and the admin configuration factory. Most tests build the container through
 * TestService and read what was logged from MemoryLog or from Logs/Log.txt under the test folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Jaltelix.Configuration;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledClass;
using Jaltelix.Repository;
using Jaltelix.Sanity;
using NLog;
using WebCore.Configuration;
using WebCore.Logging;
using WebCore.NLogProvider;
using Xunit;
using LoggingConfiguration = NLog.Config.LoggingConfiguration;

namespace Jaltelix.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void ServiceStartsLogsSanityAndStartupEventsAndStopsOnCtrlC()
        {
            // Runs the built service with --debug from the test output folder and reads its
            // standard output line by line.
            var start = new ProcessStartInfo("dotnet", "Jaltelix.Service.dll --debug")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            };
            using var process = Process.Start(start);
            var output = new System.Text.StringBuilder();
            var started = new System.Threading.ManualResetEventSlim();
            process.OutputDataReceived += (sender, e) =>
            {
                // Output lines arrive on another thread, so appends are locked.
                lock (output)
                {
                    output.AppendLine(e.Data);
                }

                // e.Data is null when the stream ends, hence the null check; the Ctrl+C prompt
                // marks the end of startup.
                if (e.Data?.Contains("press Ctrl+C") == true)
                {
                    started.Set();
                }
            };
            process.BeginOutputReadLine();

            Assert.True(started.Wait(TimeSpan.FromSeconds(30)), "service did not start");
            // Sends SIGINT through kill, as Ctrl+C would, so this test needs a Unix-like system.
            Process.Start("kill", "-INT " + process.Id).WaitForExit();
            Assert.True(process.WaitForExit(30000), "service did not stop");
            // The wait without a timeout also waits until the redirected output has been read to
            // its end, so no lines are lost before the text is checked.
            process.WaitForExit();

            var text = output.ToString();
            Assert.Contains("[Bitness Sanity Check]: OK", text);
            // Takes each startup event's first position in the output; all must be present and in
            // this order.
            var events = new[] { "Scheduler startup", "Profile Insert startup", "Service Plugins startup", "Profile Schedule startup" }
                .Select(x => text.IndexOf("Running Async KernelEvent: " + x, StringComparison.Ordinal)).ToList();
            Assert.DoesNotContain(-1, events);
            Assert.Equal(events.OrderBy(x => x), events);
            Assert.Contains("Shutting down schedulers...", text);
            Assert.Contains("Shutting down services...", text);
            Assert.Equal(0, process.ExitCode);
            Assert.Contains("Profile Schedule startup", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Logs", "Log.txt")));
        }

        [Fact]
        public void DebugArgumentSetsDebugModeLoggingRules()
        {
            using (var service = new TestService("--debug"))
            {
                service.Resolve<ILoggingService>();
                Assert.True(Application.Debug);
                Assert.Contains(LogManager.Configuration.LoggingRules, x => x.LoggerNamePattern == "*" && x.Final && x.Targets[0].Name == "consoleTarget" && x.Levels.Contains(LogLevel.Debug));
            }

            using (new TestService())
            {
                // Without --debug the flag stays false; Dispose also resets it for later tests.
                Assert.False(Application.Debug);
            }
        }

        [Fact]
        public async Task ProfileSyncInsertsNewProfilesAndOverridesOnlyWhenConfigured()
        {
            using var service = new TestService();
            var repository = service.Resolve<IRepository<Profile>>();
            var existing = TestService.ClassProfile("Stored");
            repository.Insert(existing);
            var fromSetup = TestService.ClassProfile("From setup");
            // Same id as the stored profile but another name, so the sync must decide whether to
            // override it.
            fromSetup.UniqueProfileId = existing.UniqueProfileId;
            var added = TestService.ClassProfile("Added");
            added.Enabled = false;
            fromSetup.Enabled = false;
            TestProfiles.Profiles = new[] { fromSetup, added }.ToList();
            var sync = service.Resolve<WebCore.Kernel.IKernelContextFactory>().Create();

            await sync.RunKernelEventsAsync(WebCore.Kernel.KernelEventParallelismTypes.Synchronously, "ProfileSyncStartup");
            // By default only the new profile is inserted, and Stored keeps its name.
            Assert.Equal(new[] { "Added", "Stored" }, repository.Select().Select(x => x.Name).OrderBy(x => x));

            service.Resolve<IJaltelixConfiguration>().Database.AlwaysOverrideDatabaseProfiles = true;
            await sync.RunKernelEventsAsync(WebCore.Kernel.KernelEventParallelismTypes.Synchronously, "ProfileSyncStartup");
            // With AlwaysOverrideDatabaseProfiles set, the setup profile replaces the stored one
            // with the same id.
            Assert.Equal(new[] { "Added", "From setup" }, repository.Select().Select(x => x.Name).OrderBy(x => x));
        }

        [Fact]
        public void LoggingWritesEachLevelAtTheMinimumLevelToTheLogFile()
        {
            using (var service = new TestService())
            {
                var logging = service.Resolve<ILoggingService>();
                var mark = Guid.NewGuid().ToString();
                logging.Debug("debug {0}", mark);
                logging.Info("info {0}", mark);
                logging.Warn("warn {0}", new Exception("boom"), mark);
                logging.Error(new Exception("error " + mark));
                logging.Fatal("fatal " + mark);
                logging.Log("log {0}", LogTypes.Trace, mark);
                // Flushes NLog so the file target has written before the file is read.
                LogManager.Flush();

                // Each line is level|message|exception, split on bars and spaces and cut to level
                // and first word; the Error line carries the mark only in its exception's message,
                // after the word Exception.
                Assert.Equal(new[] { "Debug|debug", "Info|info", "Warn|warn", "Error|Exception", "Fatal|fatal", "Trace|log" },
                    MemoryLog.All().Where(x => x.Contains(mark)).Select(x => string.Join("|", x.Split('|', ' ').Take(2))));
                var file = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Logs", "Log.txt"));
                Assert.Contains("info " + mark, file);
                Assert.Contains("fatal " + mark, file);
                // The file gets Info and Fatal but not Debug, so its minimum level lies above
                // Debug and at most at Info.
                Assert.DoesNotContain("debug " + mark, file);
            }
        }

        [Fact]
        public void AdditionalConfigurationsAddTargetsAndRulesInAscendingOrder()
        {
            var calls = new System.Collections.Generic.List<string>();
            // Probes are handed in descending Order to show that the configurator sorts them.
            var configurator = new DefaultNLogConfigurator(new[] { new OrderProbe(2, calls), new OrderProbe(1, calls) }, new JaltelixConfiguration());

            var config = configurator.GetConfiguration();

            // Targets are added for every probe in ascending Order before any rules, and the
            // configurator adds its own logFile and console targets.
            Assert.Equal(new[] { "targets 1", "targets 2", "rules 1", "rules 2" }, calls);
            Assert.NotNull(config.FindTargetByName("logFile"));
            Assert.NotNull(config.FindTargetByName("console"));
        }

        [Fact]
        public void SanityServiceRunsTheChecksAndEachResultLogsAtItsLevel()
        {
            using var service = new TestService();
            var logging = service.Resolve<ILoggingService>();

            var results = service.Resolve<ISanityService>().ExecuteSanityChecks().ToList();
            // Real results are logged first, then one of each non-OK kind, to check the level each
            // one logs at.
            results.ForEach(x => x.Log(logging));
            new WarningSanityCheckResult("W", "warned").Log(logging);
            new RecommendationSanityCheckResult("R", "recommended").Log(logging);
            new ErrorSanityCheckResult("E", "failed").Log(logging);

            Assert.Contains(results, x => x is OkSanityCheckResult && x.Name == "Bitness Sanity Check");
            Assert.True(MemoryLog.Contains("Debug|[Bitness Sanity Check]: OK"));
            Assert.True(MemoryLog.Contains("Warn|[W]: warned"));
            // Recommendations log at Warn, the same as warnings.
            Assert.True(MemoryLog.Contains("Warn|[R]: recommended"));
            Assert.True(MemoryLog.Contains("Error|[E]: failed"));
        }

        [Fact]
        public void SanityResultsOtherThanOkRefuseAnEmptyMessage()
        {
            // Empty and null messages are both refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new WarningSanityCheckResult("W", ""));
            Assert.Throws<ArgumentNullException>(() => new RecommendationSanityCheckResult("R", null));
            Assert.Throws<ArgumentNullException>(() => new ErrorSanityCheckResult("E", ""));
        }

        [Fact]
        public void AdminConfigurationFactoryGivesNewEmptyScheduledClassSettings()
        {
            using var service = new TestService();
            var factory = service.Resolve<IPluginWebAdminConfigurationFactory>();

            var configuration = factory.GetConfiguration(typeof(ScheduledClassPlugin));
            var settings = configuration.GetSettingsInstance() as ScheduledClassSettings;

            Assert.IsType<ScheduledClassWebAdmin>(configuration);
            Assert.Empty(settings.Entries);
            // Each call gives a new settings object.
            Assert.NotSame(settings, configuration.GetSettingsInstance());
        }

        /// <summary>
        /// Records each call with its Order, so the test can read the call sequence.
        /// </summary>
        private sealed class OrderProbe : IAdditionalNlogConfiguration
        {
            private readonly System.Collections.Generic.List<string> calls;

            public OrderProbe(int order, System.Collections.Generic.List<string> calls)
            {
                Order = order;
                this.calls = calls;
            }

            public int Order { get; }

            public void ConfigureAdditionalTargets(LoggingConfiguration config) => calls.Add("targets " + Order);

            public void ConfigureAdditionalRules(LoggingConfiguration config) => calls.Add("rules " + Order);
        }
    }
}
