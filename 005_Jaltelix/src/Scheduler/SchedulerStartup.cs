using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltelix.Configuration;
using WebCore.Kernel;
using Quartz.Impl;

namespace Jaltelix.Scheduler
{
    public class SchedulerStartup : IKernelEventAsync
    {
        private readonly IEnumerable<IJobInstaller> jobInstallers;
        private readonly ISchedulerBuilder schedulerBuilder;
        private readonly IJaltelixConfiguration jaltelixConfiguration;

        public SchedulerStartup(
            IEnumerable<IJobInstaller> jobInstallers,
            ISchedulerBuilder schedulerBuilder,
            IJaltelixConfiguration jaltelixConfiguration)
        {
            this.jobInstallers = jobInstallers;
            this.schedulerBuilder = schedulerBuilder;
            this.jaltelixConfiguration = jaltelixConfiguration;
        }

        /// <summary>
        /// Job installers register their jobs before Start, so no trigger can fire against a
        /// half-built schedule. When StartSchedulers is off, nothing is installed or started, but
        /// startup still continues.
        /// </summary>
        public async Task<KernelEventCompletedArguments> ExecuteAsync()
        {
            if (this.jaltelixConfiguration.Core.StartSchedulers)
            {
                foreach (IJobInstaller installer in this.jobInstallers)
                {
                    installer.Install();
                }

                await schedulerBuilder.GetSyncScheduler().Start();
            }

            return new KernelEventCompletedArguments { AllowContinue = true };
        }

        /// <summary>
        /// A logical grouping of the event by function
        /// </summary>
        public string EventGroup => "Startup";

        /// <summary>
        /// The event name
        /// </summary>
        public string EventType => "SchedulerStartup";

        /// <summary>
        /// A numeric priority value, lower numbers result in higher priority
        /// </summary>
        public int Priority => 30;

        /// <summary>
        /// A friendly display name for the event
        /// </summary>
        public string DisplayName => "Scheduler startup";
    }
}
