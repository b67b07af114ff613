/*
 * Turns a profile's ScheduledClassSettings into one ScheduledClassJob task per configured entry,
 * and defines the plugin id that the module also uses.
 */
using System;
using System.Collections.Generic;
using Jaltelix.Plugins.ScheduledPlugins;

namespace Jaltelix.Plugins.ScheduledClass
{
	public class ScheduledClassPlugin : AbstractScheduledTaskPlugin
	{
		public static readonly Guid PluginGuid = new Guid("b8a7c3ff-2706-4617-b588-41a881dae0a6");

		public override Guid PluginId {
			get { return PluginGuid; }
		}

		public override string Name {
			get { return "Scheduled Class Plugin"; }
		}

		public override IEnumerable<PluginScheduledTask> GetScheduledTasks(Jaltelix.Model.Profile profile)
		{
			// Because this is an iterator, the cast check runs only when the result is first
			// enumerated, not when the method is called.
			var setting = profile.Setting as ScheduledClassSettings;
			if(setting == null) {
				throw new InvalidCastException("Could not cast settings to ScheduledClassSettings, or settings is null.");
			}

			foreach(var entry in setting.Entries) {
				yield return new PluginScheduledTask<ScheduledClassJob>() {
					JobEntry = entry
				};
			}
		}

	}
}
