/*
 * Chains one Quartz job to another: after the job this listener is attached to finishes without a
 * JobExecutionException, it triggers the job named by keyToExecute on the same scheduler. Both
 * keys are fixed at construction, and keyToIdentify is used only to build the listener's Name and
 * to label the log line.
 */
using System.Threading;
using System.Threading.Tasks;
using Jaltelix.Model;
using WebCore.Composition;
using Quartz;
using Quartz.Listener;
using WebCore.Logging;

namespace Jaltelix.Profiles
{
    internal class ProfileJobListener : JobListenerSupport
    {
        private readonly ScheduledTaskIdentifier keyToExecute;
        private readonly ScheduledTaskIdentifier keyToIdentify;
        private readonly ComponentWrapper<ILoggingService> loggingService;

        public ProfileJobListener(ScheduledTaskIdentifier keyToExecute, ScheduledTaskIdentifier keyToIdentify)
        {
            this.keyToExecute = keyToExecute;
            this.keyToIdentify = keyToIdentify;
            // Quartz tells listeners apart by Name, so each pair of keys yields its own name; for
            // example, keys A and B give "A_B".
            Name = this.keyToExecute + "_" + this.keyToIdentify;
            loggingService = new ComponentWrapper<ILoggingService>();
        }
        public override string Name { get; }
        public override async Task JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, CancellationToken cancellationToken = new CancellationToken())
        {
            // A run that ended with a JobExecutionException does not start the chained job.
            if (jobException is null)
            {
                try
                {
                    this.loggingService.Component.Info(
                        "Starting chained job '{0}', initiated by completion of {1}",
                        this.keyToExecute, this.keyToIdentify);
                    await context.Scheduler.TriggerJob(this.keyToExecute.GetQuartzJobKey(), cancellationToken);
                }
                catch (System.Exception e)
                {
                    // If logging the error itself fails, that failure is swallowed, so the
                    // listener never throws back into the scheduler.
                    try
                    {
                        this.loggingService.Component.Error(
                            "Cannot start chained job: '{0}'", e, this.keyToExecute);

                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
