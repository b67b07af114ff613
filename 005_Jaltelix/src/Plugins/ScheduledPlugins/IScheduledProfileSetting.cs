/*
 * Settings of a scheduled profile: scheduling instructions plus a list of entries, with flags for
 * grouping the entries and running them in parallel.
 */
using System.Collections.Generic;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledProfileSetting : IProfileSetting, ISchedulerInstructions
	{
		bool RunAllEntriesAsOneTask { get; set; }
		bool? AllowParallelExecution { get; set; }
		IEnumerable<IScheduledPluginJobEntry> GetEntries();
	}
}
