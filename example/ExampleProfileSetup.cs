using System;
using System.Collections.Generic;
using Jaltelix.Model;
using Jaltelix.Plugins.ScheduledClass;

namespace Jaltelix.Example
{
	/// <summary>
	/// One enabled ScheduledClass profile that runs HelloScheduledClass every five seconds.
	/// </summary>
	public class ExampleProfileSetup : IProfileSetup
	{
		public IEnumerable<Profile> GetProfiles()
		{
			var settings = new ScheduledClassSettings();
			// The seconds field 0/5 starts at second 0 and steps by 5, so the entry fires at
			// seconds 0, 5, 10 and so on.
			settings.Entries.Add(new ScheduledClassEntry
			{
				Name = "Hello",
				ClassType = typeof(HelloScheduledClass),
				ScheduleCrons = new List<string> { "0/5 * * * * ?" }
			});

			// The Guid is a constant, so the profile keeps the same id on every run.
			yield return new Profile
			{
				UniqueProfileId = new Guid("5f0c1d6e-8a2b-4c3d-9e4f-0a1b2c3d4e5f"),
				Name = "Example",
				PluginId = ScheduledClassPlugin.PluginGuid,
				Setting = settings,
				Enabled = true
			};
		}
	}
}
