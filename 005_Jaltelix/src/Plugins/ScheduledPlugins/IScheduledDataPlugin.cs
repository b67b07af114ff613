/*
 * A scheduled plugin typed by the kind of data source it reads and the kind of destination it
 * writes.
 */
using Jaltelix.DataSource;

namespace Jaltelix.Plugins.ScheduledPlugins
{
	public interface IScheduledDataPlugin<TInputProvider, TOutputProvider> : IScheduledPlugin where TInputProvider : IDataSource where TOutputProvider : IDataDestination
	{
	}
}
