/*
 * Profile settings that hold the list of class entries plus the profile-wide scheduling flags;
 * GetEntries hands that same list to the scheduler as plugin job entries.
 */
using System.Collections.Generic;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledPlugins;
using System.Collections;

namespace Jaltelix.Plugins.ScheduledClass
{
	public class ScheduledClassSettings : IScheduledProfileSetting
	{
		public ScheduledClassSettings() {
			// Starting with an empty list means a new profile yields no tasks instead of failing
			// on a null list.
			this.Entries = new List<ScheduledClassEntry>();
		}

		/* IScheduledProfileSetting */
		public List<string> ScheduleCrons { get; set; }
		public ScheduledTaskIdentifierGroup TriggerOnEntry { get; set; }

		public bool RunAllEntriesAsOneTask { get; set; }
		public bool? AllowParallelExecution { get; set; }

		public bool? Enabled { get; set; }
		public bool RunImmediately { get; set; }
		public bool Cancelable { get; set; }
		public int CancelableAfter { get; set; }


		/* settings */

		public List<ScheduledClassEntry> Entries { get; set; }

		/* methods */
		public IEnumerable<IScheduledPluginJobEntry> GetEntries()
		{
			return this.Entries;
		}

	}
}
