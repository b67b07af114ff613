/*
 * Startup step that asks the schedule registration service to register every plugin's schedules,
 * then reports success to the kernel. Its Priority of 101 is above ProfileSyncStartup's 99, so
 * under the stated rule that lower numbers run first, profiles are synchronised before schedules
 * are registered.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WebCore.Kernel;
using Jaltelix.Repository;
using Jaltelix.Scheduler;
using Jaltelix.Model;

namespace Jaltelix.Profiles
{
    public class ScheduledPluginsStartup : IKernelEventAsync
    {
        private readonly IScheduleRegistrationService scheduleRegistrationService;

        public ScheduledPluginsStartup(
            IScheduleRegistrationService scheduleRegistrationService
            )
        {
            this.scheduleRegistrationService = scheduleRegistrationService;
        }

        public async Task<KernelEventCompletedArguments> ExecuteAsync()
        {
            // A failure in registration propagates out of ExecuteAsync; no failed result is built
            // here.
            await scheduleRegistrationService.RegisterAllPlugins();
            return new KernelEventCompletedArguments { AllowContinue = true, Issues = new List<KernelEventIssue>(), KernelEventSucceeded = true };
        }

        public string EventGroup { get { return "Startup"; } }
        public string EventType { get { return "ScheduledPluginsStartup"; } }
        public int Priority { get { return 101; } }
        public string DisplayName { get { return "Profile Schedule startup"; } }
    }
}
