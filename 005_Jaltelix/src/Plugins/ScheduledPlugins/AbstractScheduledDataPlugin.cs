using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltelix.DataSource;
using Jaltelix.Model;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	/// <summary>
	/// Provides base for your scheduled plugin which takes <see cref="IDataSource" /> as its input, and takes <see cref="IDataDestination" /> as its output
	/// </summary>
	/// <typeparam name="TInputProvider">Determines the type used for <see cref="IDataSource"/></typeparam>
	/// <typeparam name="TOutputProvider">Determines the type used for <see cref="IDataDestination"/></typeparam>
	public abstract class AbstractScheduledDataPlugin<TInputProvider, TOutputProvider> : IScheduledDataPlugin<TInputProvider, TOutputProvider> where TInputProvider : IDataSource where TOutputProvider : IDataDestination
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
		/// Gets the <see cref="IDataSource"/> Provider set by the plugin installer
		/// </summary>
		public TInputProvider InputProvider { get; set; }

		/// <summary>
		/// Gets the <see cref="IDataDestination"/> Provider set by the plugin installer
		/// </summary> 
		public TOutputProvider OutputProvider { get; set; }

		/// <summary>
		/// Asyncronous Initialization Task
		/// </summary>
		/// <param name="profile"><see cref="Profile"/> this plugin is loaded with</param>
		public virtual Task Initialize(Profile profile)
		{
			// Completes immediately; override for asynchronous per-profile setup. InputProvider
			// and OutputProvider are plain settable properties, so nothing here ensures they are
			// set before this runs.
			return Task.CompletedTask;
		}
	}
}
