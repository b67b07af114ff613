/*
 * Holds the fixtures the tests share. TestService builds the service's container with the given
 * arguments and starts it with chosen profiles, and MemoryLog captures every log event for tests
 * to read or wait on. Small scheduled classes, a data plug-in and a service plug-in give tests
 * runs, failures and disposals to observe, partly through static fields. Since that state is
 * static, tests in the assembly are kept from running in parallel, and TestService resets it when
 * it is built and when it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Castle.Windsor;
using Jaltelix.DataSource;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledClass;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Plugins.ServicePlugins;
using Jaltelix.Repository;
using Jaltelix.Service;
using NLog;
using NLog.Config;
using NLog.Targets;
using WebCore.Configuration;
using WebCore.Kernel;
using WebCore.Logging;
using WebCore.NLogProvider;
using Xunit;
using LoggingConfiguration = NLog.Config.LoggingConfiguration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jaltelix.Tests
{
    /// <summary>
    /// The service as its start joins it: the container from the test folder, a cleared repository
    /// and the profiles that the test hands to TestProfiles.
    /// </summary>
    public sealed class TestService : IDisposable
    {
        public TestService(params string[] args)
        {
            // Cleared before building, so lines from earlier tests cannot satisfy this test's
            // waits.
            MemoryLog.Clear();
            Container = Program.BuildContainer(args);
            // Each test starts with no stored profiles.
            Resolve<IRepository<Profile>>().Clear();
        }

        public WindsorContainer Container { get; }

        public T Resolve<T>() => Container.Resolve<T>();

        public Task Start(params Profile[] profiles)
        {
            // TestProfiles hands these out through GetProfiles; then every Startup kernel event
            // runs, one after another.
            TestProfiles.Profiles = profiles.ToList();
            return Resolve<IKernelContextFactory>().Create().RunKernelEventGroupsAsync(KernelEventParallelismTypes.Synchronously, "Startup");
        }

        /// <summary>
        /// Undoes the static state a test may have changed: the profiles, the debug flag and NLog's
        /// ThrowExceptions flag.
        /// </summary>
        public void Dispose()
        {
            Container.Dispose();
            TestProfiles.Profiles = new List<Profile>();
            Application.Debug = false;
            LogManager.ThrowExceptions = false;
        }

        /// <summary>
        /// Makes an enabled profile of the scheduled class plug-in with a new unique id, so each
        /// call yields a separate job group.
        /// </summary>
        public static Profile ClassProfile(string name, params ScheduledClassEntry[] entries)
        {
            var settings = new ScheduledClassSettings { Entries = entries.ToList() };
            return new Profile { UniqueProfileId = Guid.NewGuid(), Name = name, PluginId = ScheduledClassPlugin.PluginGuid, Setting = settings, Enabled = true };
        }

        /// <summary>
        /// Defaults to RecordingClass and an immediate run; tests pass runImmediately: false when
        /// only a cron or a chain should start the entry.
        /// </summary>
        public static ScheduledClassEntry Entry(string name, Type classType = null, bool runImmediately = true)
        {
            return new ScheduledClassEntry { Name = name, ClassType = classType ?? typeof(RecordingClass), RunImmediately = runImmediately };
        }
    }

    /// <summary>
    /// Keeps every log event of the service in memory, so tests can wait for a line.
    /// </summary>
    public class MemoryLog : IAdditionalNlogConfiguration
    {
        private static readonly List<string> Lines = new List<string>();
        /// <summary>
        /// Writes each event as level|message, plus |exception message when there is one, and wakes
        /// every WaitFor waiting on the list.
        /// </summary>
        private static readonly MethodCallTarget Target = new MethodCallTarget("memory", (info, args) =>
        {
            lock (Lines)
            {
                Lines.Add(info.Level + "|" + info.FormattedMessage + (info.Exception == null ? "" : "|" + info.Exception.Message));
                Monitor.PulseAll(Lines);
            }
        });

        public int Order => 0;

        public void ConfigureAdditionalTargets(LoggingConfiguration config) => config.AddTarget(Target);

        /// <summary>
        /// Trace is the lowest level, so the rule catches every event from every logger.
        /// </summary>
        public void ConfigureAdditionalRules(LoggingConfiguration config) => config.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, Target));

        public static void Clear()
        {
            lock (Lines)
            {
                Lines.Clear();
            }
        }

        public static List<string> All()
        {
            lock (Lines)
            {
                // Returns a copy, so callers can enumerate it while jobs keep logging.
                return Lines.ToList();
            }
        }

        public static bool Contains(string text) => All().Any(x => x.Contains(text));

        /// <summary>
        /// Waits until the text has been logged the given number of times, ten seconds at most.
        /// </summary>
        public static bool WaitFor(string text, int count = 1)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            lock (Lines)
            {
                // Recounts after each wake, since a pulse only means that some line was added; for
                // count 2 it returns once the second matching line is in.
                while (Lines.Count(x => x.Contains(text)) < count)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return false;
                    }

                    // Wait releases the lock while waiting, so the log target can add lines, and
                    // returns after a pulse or when the time left runs out.
                    Monitor.Wait(Lines, left);
                }

                return true;
            }
        }
    }

    public class TestProfiles : IProfileSetup
    {
        /// <summary>
        /// Static, so any instance returns the list a test last set.
        /// </summary>
        public static List<Profile> Profiles { get; set; } = new List<Profile>();

        public IEnumerable<Profile> GetProfiles() => Profiles;
    }

    /// <summary>
    /// Logs its run after a short wait; MaxConcurrent records how many ran at once.
    /// </summary>
    public class RecordingClass : IScheduledClass
    {
        /// <summary>
        /// Runs in progress across all instances.
        /// </summary>
        private static int running;
        public static int MaxConcurrent;
        private readonly ILoggingService loggingService;

        public RecordingClass(ILoggingService loggingService)
        {
            this.loggingService = loggingService;
        }

        public async Task Execute()
        {
            var now = Interlocked.Increment(ref running);
            InterlockedMax(now);
            // The delay keeps each run open long enough for parallel runs to overlap.
            await Task.Delay(100);
            Interlocked.Decrement(ref running);
            loggingService.Info("RecordingClass ran");
        }

        private static void InterlockedMax(int value)
        {
            int seen;
            // Compare-and-swap loop: if another run changed MaxConcurrent between the read and the
            // swap, it reads again, and it stops once MaxConcurrent is at least value; for
            // example, seen 1 and value 2 swaps in 2 unless another thread got there first.
            while ((seen = MaxConcurrent) < value && Interlocked.CompareExchange(ref MaxConcurrent, value, seen) != seen)
            {
            }
        }
    }

    public class ThrowingClass : IScheduledClass
    {
        /// <summary>
        /// Throws at the call itself, not through a faulted task.
        /// </summary>
        public Task Execute() => throw new InvalidOperationException("thrown by ThrowingClass");
    }

    /// <summary>
    /// A data plug-in whose job waits until it is cancelled, and half a second more.
    /// </summary>
    public class TestDataPlugin : AbstractScheduledDataPlugin<DummyDataSource, DummyDataDestination>
    {
        public static readonly Guid Id = new Guid("0d6f1f5e-3b8e-4a55-9c7e-2f1f3c7a9b10");

        public override Guid PluginId => Id;

        public override string Name => "Test data plugin";

        public override IEnumerable<PluginScheduledTask> GetScheduledTasks(Profile profile)
        {
            // Turns each entry of the profile's scheduled class settings into a task that runs
            // TestDataJob.
            return profile.GetSettingOf<ScheduledClassSettings>().Entries.Select(x => new PluginScheduledTask<TestDataJob> { JobEntry = x });
        }
    }

    public class TestDataJob : ScheduledPluginJob<TestDataPlugin, ScheduledClassEntry, ScheduledClassSettings>
    {
        public override async Task Execute(TestDataPlugin scheduledPlugin, ScheduledClassEntry pluginJobEntry, ScheduledClassSettings profileSetting, Profile profile, CancellationToken cancellationToken)
        {
            LoggingService.Info("TestDataJob waits");
            try
            {
                // Waits until the token is cancelled, which ends the delay with
                // TaskCanceledException; the finally block then holds the job half a second more
                // before that exception leaves Execute.
                await Task.Delay(Timeout.Infinite, cancellationToken);
            }
            finally
            {
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// Exposes GetMapper through a public method.
        /// </summary>
        public IDestinationMapper Mapper(IScheduledPluginJobEntry entry, string typeName) => GetMapper(entry, typeName);
    }

    public class SplitMapper : DestinationMapper<string, string>
    {
        /// <summary>
        /// Splits one source string on commas, so "a,b" becomes a and b.
        /// </summary>
        protected override IEnumerable<string> MapData(string source) => source.Split(',');
    }

    public class TestServicePlugin : IServicePlugin
    {
        public static readonly Guid Id = new Guid("6a1c4b0e-52d7-4f0e-8a3e-91c0d3b4e7aa");
        /// <summary>
        /// Names of disposed services, shared by every plugin instance and locked on each add.
        /// </summary>
        public static readonly List<string> Disposed = new List<string>();

        public Guid PluginId => Id;

        public string Name => "Test service plugin";

        public ServicePluginWrapper GetRunnableService(Profile profile, IServiceProfileSetting profileSetting)
        {
            // Faulty gets its Disposal bare, while every other profile gets a DisposableList
            // holding one.
            return new ServicePluginWrapper(profile.Name == "Faulty" ? new Disposal(profile.Name) : new DisposableList { new Disposal(profile.Name) });
        }

        private sealed class Disposal : IDisposable
        {
            private readonly string name;

            public Disposal(string name) => this.name = name;

            public void Dispose()
            {
                lock (Disposed)
                {
                    // The name is recorded before the throw, so Faulty appears in Disposed even
                    // though its Dispose fails.
                    Disposed.Add(name);
                }

                if (name == "Faulty")
                {
                    throw new InvalidOperationException("thrown by Faulty");
                }
            }
        }
    }

    /// <summary>
    /// A settings type with no members, used for service profiles.
    /// </summary>
    public class TestServiceSetting : IServiceProfileSetting
    {
    }
}
