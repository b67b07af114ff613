/*
 * Scheduling options shared by settings and entries: cron expressions, a trigger on other entries,
 * enabling, immediate run and cancellation. Enabled is nullable, so an unset value is distinct
 * from false.
 */
using System.Collections.Generic;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface ISchedulerInstructions
	{
		List<string> ScheduleCrons { get; set; }
		ScheduledTaskIdentifierGroup TriggerOnEntry { get; set; }
		bool? Enabled { get; set; }
		bool RunImmediately { get; set; }
		bool Cancelable { get; set; }
		int CancelableAfter { get; set; }
	}
}
