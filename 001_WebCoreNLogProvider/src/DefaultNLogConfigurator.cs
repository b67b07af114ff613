/*
 * Builds the NLog configuration for the application: a debugger target, an async-wrapped file
 * target with daily archives, a colored console target, and the routing rules between them.
 * Registered IAdditionalNlogConfiguration instances, sorted by Order, get two hooks. All of them
 * add targets before any rule exists. All of them then add rules after the file and debugger rules
 * but before the console rules. The configured minimum level governs the file rule and, outside
 * debug mode, the console rule. In debug mode the console takes Debug and above, and Raven.*
 * events below Warn are dropped.
 */
namespace WebCore.NLogProvider
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Castle.Windsor;

    using NLog;
    using NLog.Config;
    using NLog.Targets;
    using NLog.Targets.Wrappers;

    using WebCore.Configuration;
    using WebCore.Composition;

    using LoggingConfiguration = NLog.Config.LoggingConfiguration;

    public class DefaultNLogConfigurator : INLogConfigurator
    {
        /// <summary>
        /// Sorted by Order once, at construction. OrderBy is stable, so entries with equal Order
        /// keep the order in which the enumerable supplied them.
        /// </summary>
        private readonly List<IAdditionalNlogConfiguration> additionalNlogConfigurations;

        private readonly IWebCoreConfiguration configuration;

        public DefaultNLogConfigurator(IEnumerable<IAdditionalNlogConfiguration> additionalNlogConfigurations, IWebCoreConfiguration configuration)
        {
            this.configuration = configuration;
            this.additionalNlogConfigurations = additionalNlogConfigurations.OrderBy(x => x.Order).ToList();
        }

        protected virtual void ConfigureAdditionalTargets(LoggingConfiguration config)
        {
            foreach (var nlogConfiguration in this.additionalNlogConfigurations)
            {
                nlogConfiguration.ConfigureAdditionalTargets(config);
            }
        }

        protected virtual void ConfigureAdditionalRules(LoggingConfiguration config)
        {
            foreach (var nlogConfiguration in this.additionalNlogConfigurations)
            {
                nlogConfiguration.ConfigureAdditionalRules(config);
            }
        }

        public virtual LoggingConfiguration GetConfiguration()
        {
            var config = new LoggingConfiguration();

            DebuggerTarget debugger = new DebuggerTarget("debuggerTarget") { Layout = "${level:uppercase=true:padding=-5:padCharacter= } | Thread ${threadid:padding=2:padCharacter= }: ${message} ${exception:format=tostring}" };
            config.AddTarget("debugger", debugger);

            // Writes Logs/Log.txt under the base directory. Each day the current file is archived
            // as Log.{n}.txt with rolling numbering, and at most 31 archives are kept, so older
            // ones are deleted.
            FileTarget logfile = new FileTarget("logFileTarget")
            {
                Layout = "${longdate} | ${callsite} | ${level} | ${message} ${exception:format=tostring}",
                FileName = "${basedir}/Logs/Log.txt",
                ArchiveFileName = "${basedir}/Logs/Log.{#}.txt",
                ArchiveEvery = FileArchivePeriod.Day,
                ArchiveNumbering = ArchiveNumberingMode.Rolling,
                MaxArchiveFiles = 31
            };

            // Rules must reference this wrapper rather than logfile so that file writes go through
            // the async queue.
            var logfileTarget = WrapAsyncTarget(logfile);
            config.AddTarget("logFile", logfileTarget);

            // Default highlighting is switched off, so only the five level rules below colour
            // rows; Fatal is the only level shown red on white.
            var consoleTarget = new ColoredConsoleTarget("consoleTarget")
            {
                DetectConsoleAvailable = true,
                Layout = "${level:uppercase=true:padding=-5:padCharacter= } | Thread ${threadid:padding=2:padCharacter= }: ${message} ${exception:format=tostring}",
                UseDefaultRowHighlightingRules = false
            };
            consoleTarget.RowHighlightingRules.Add(
                new ConsoleRowHighlightingRule("level == LogLevel.Debug", ConsoleOutputColor.DarkGray, ConsoleOutputColor.Black));
            consoleTarget.RowHighlightingRules.Add(
                new ConsoleRowHighlightingRule("level == LogLevel.Info", ConsoleOutputColor.White, ConsoleOutputColor.Black));
            consoleTarget.RowHighlightingRules.Add(
                new ConsoleRowHighlightingRule("level == LogLevel.Warn", ConsoleOutputColor.Yellow, ConsoleOutputColor.Black));
            consoleTarget.RowHighlightingRules.Add(
                new ConsoleRowHighlightingRule("level == LogLevel.Error", ConsoleOutputColor.Red, ConsoleOutputColor.Black));
            consoleTarget.RowHighlightingRules.Add(
                new ConsoleRowHighlightingRule("level == LogLevel.Fatal", ConsoleOutputColor.Red, ConsoleOutputColor.White));
            config.AddTarget("console", consoleTarget);


            // This runs before any rule is added, so additional rules can point at targets added
            // here as well as at the three built-in ones.
            ConfigureAdditionalTargets(config);


            // The level is read on each call. It is the lower bound for the file rule and, outside
            // debug mode, for the console rule. For example, "Warn" lets Warn, Error and Fatal
            // through.
            var logLevel = NLog.LogLevel.FromString(this.configuration.Get<WebCore.Configuration.LoggingConfiguration>().MinimumLogLevel);
            if (Application.Debug)
            {
                // In debug mode this rule comes first and is Final, so every Raven.* event below
                // Warn is swallowed by the null target and reaches no later rule, including the file.
                config.LoggingRules.Add(
                    new LoggingRule("Raven.*", NLog.LogLevel.Trace, NLog.LogLevel.Info, new NullTarget()) { Final = true });
            }
            config.LoggingRules.Add(new LoggingRule("*", logLevel, logfileTarget));

            // This is checked when the configuration is built, so attaching a debugger later adds
            // no debugger output until GetConfiguration runs again.
            if (Debugger.IsAttached)
                config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Debug, debugger));

            // Additional rules sit between the file/debugger rules and the console rules, so an
            // additional rule marked Final keeps its matching events off the console.
            this.ConfigureAdditionalRules(config);

            if (Application.Debug)
            {
                // Raven.* events at Warn and above end here. Those below Warn never arrive,
                // because the earlier null-target rule stops them.
                config.LoggingRules.Add(new LoggingRule("Raven.*", NLog.LogLevel.Warn, consoleTarget) { Final = true });
                config.LoggingRules.Add(new LoggingRule("*", NLog.LogLevel.Debug, consoleTarget) { Final = true });
                // In debug mode, NLog rethrows its own logging errors to the caller instead of
                // swallowing them.
                LogManager.ThrowExceptions = true;
            }
            else
            {
                config.LoggingRules.Add(new LoggingRule("*", logLevel, consoleTarget));
            }

            return config;
        }

        /// <summary>
        /// Callers enqueue events and return at once. A background writer drains up to 100 events
        /// per batch and pauses 5 ms between batches. Once 10,000 events are queued, further
        /// writers block until space frees.
        /// </summary>
        public static Target WrapAsyncTarget(Target target)
        {
            return new AsyncTargetWrapper(target)
            {
                BatchSize = 100,
                OverflowAction = AsyncTargetWrapperOverflowAction.Block,
                QueueLimit = 10000,
                TimeToSleepBetweenBatches = 5
            };
        }
    }
}
