/*
 * Pairs a job type with its job entry. The generic form sets JobType to its type argument;
 * otherwise JobType stays null until it is assigned.
 */
using System;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public class PluginScheduledTask
	{
		public Type                       JobType  { get; set; }
		public IScheduledPluginJobEntry JobEntry { get; set; }
	}

	public class PluginScheduledTask<TJobType> : PluginScheduledTask where TJobType : IScheduledPluginJob
	{
		public PluginScheduledTask()
		{
			JobType = typeof(TJobType);
		}


	}
}
