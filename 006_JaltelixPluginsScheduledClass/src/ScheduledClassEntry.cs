/*
 * Holds one configured job: the class type to run, its name, cron schedules, entry trigger, and
 * enable, run-immediately and cancel settings.
 */
using System;
using System.Collections.Generic;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledPlugins;

namespace Jaltelix.Plugins.ScheduledClass
{
	public class ScheduledClassEntry : IScheduledPluginJobEntry, ISchedulerInstructions
	{
		/// <summary>
		/// New entries default to cancelable, with CancelableAfter set to 600000.
		/// </summary>
		public ScheduledClassEntry() {
			this.Cancelable = true;
			this.CancelableAfter = 600000;
		}


		public string Name { get; set; }
		public Type ClassType { get; set; }

		public List<string> ScheduleCrons { get; set; }
		public ScheduledTaskIdentifierGroup TriggerOnEntry { get; set; }

		public bool? Enabled { get; set; }
		public bool RunImmediately { get; set; }
		public bool Cancelable { get; set; }
		public int CancelableAfter { get; set; }

	}
}
