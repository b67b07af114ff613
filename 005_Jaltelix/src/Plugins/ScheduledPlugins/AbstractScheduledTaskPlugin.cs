using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	/// <summary>
	/// Provides a base for your scheduled plugin 
	/// </summary>
	public abstract class AbstractScheduledTaskPlugin : IScheduledTaskPlugin
	{
		/// <summary>
		/// Gets the unique Plugin Id
		/// </summary>
		public abstract Guid PluginId { get; }

		/// <summary>
		/// Gets the name of the Plugin
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// Returns a list of SCheduled Tasks that are implemented by this plugin
		/// </summary>
		/// <param name="profile">Profile relating to this plugin</param>
		public abstract IEnumerable<PluginScheduledTask> GetScheduledTasks(Profile profile);

		/// <summary>
		/// Asyncronous Initialization Task
		/// </summary>
		/// <param name="profile"><see cref="Profile"/> this plugin is loaded with</param>
		public virtual Task Initialize(Profile profile)
		{
			// Completes immediately, so plugins that need no setup can leave it as is.
			return Task.CompletedTask;
		}
	}
}
