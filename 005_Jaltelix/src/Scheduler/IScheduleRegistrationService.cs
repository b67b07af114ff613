/*
 * Adds profiles' jobs to a Quartz scheduler and removes them, runs a task on demand, and reports
 * jobs by JobKey. GetJobName and GetJobGroup build the names used; taskName defaults to an empty
 * string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltelix.Model;
using Quartz;

namespace Jaltelix.Scheduler
{
	public interface IScheduleRegistrationService
	{
		Task<bool> IsJobScheduled(JobKey jobKey);
		Task<bool> IsJobRunning(JobKey jobKey);
		Task RegisterAllPlugins();
		Task RegisterPlugin(Profile profile);
		Task DeregisterPlugin(Profile profile);
		Task RunPlugin(Profile profile, string taskName);
		Task<IEnumerable<ScheduledJobInfo>> GetScheduledJobsInfo();
		string GetJobName(Profile profile, string taskName = "");
		string GetJobGroup(Profile profile);
	}
}
