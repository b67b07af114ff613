/*
 * Describes the plugin as a module that shares the plugin's id, has a display name and needs no
 * license.
 */
using System;
using WebCore.Data.Model.Modules;

namespace Jaltelix.Plugins.ScheduledClass
{
	public class ScheduledClassModule : AbstractModule
	{
		public override Guid ModuleId
		{
			get
			{
				return ScheduledClassPlugin.PluginGuid;
			}
		}
		public override string Name
		{
			get
			{
				return "ScheduledClass Plugin";
			}
		}

		public override bool RequiresLicense
		{
			get
			{
				return false;
			}
		}

	}
}
