/*
 * Plain data about one scheduled job: its name, group, running state and next run time.
 */
using System;

namespace Jaltelix.Scheduler
{
	public class ScheduledJobInfo
	{
		public string Name { get; set; }
		public string Group { get; set; }
		public bool IsRunning { get; set; }
		public DateTimeOffset? NextRunTime { get; set; }
	}
}
