/*
 * Names a scheduled task by group and task name, and converts it to a Quartz JobKey.
 */
using Quartz;

namespace Jaltelix.Model
{
	public class ScheduledTaskIdentifier
	{
		public string GroupName { get; set; }
		public string TaskName { get; set; }

		internal JobKey GetQuartzJobKey()
		{
			return new JobKey(TaskName, GroupName);
		}

		internal JobKey GetQuartzJobKey(string alternateGroupName)
		{
			return new JobKey(TaskName, alternateGroupName);
		}

		public override string ToString()
		{
			// A null or empty group prints as "Same group", so a null group with task "Sync" gives
			// "Same group, Sync".
			return (string.IsNullOrEmpty(GroupName) ? "Same group" : GroupName) + ", " + TaskName;
		}

		public ScheduledTaskIdentifier()
		{
			
		}

		public ScheduledTaskIdentifier(string groupName)
		{
			// One name fills both fields, so "Import" gives the key Import in group Import.
			GroupName = TaskName = groupName;
		}

		public ScheduledTaskIdentifier(string groupName, string taskName)
		{
			GroupName = groupName;
			TaskName = taskName;
		}
	}
}
