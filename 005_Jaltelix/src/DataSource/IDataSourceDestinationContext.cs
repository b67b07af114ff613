/*
 * Exposes the available data sources and data destinations as two sequences.
 */
using System.Collections.Generic;

namespace Jaltelix.DataSource
{
	public interface IDataSourceDestinationContext
	{
		IEnumerable<IDataSource> DataSources { get; }
		IEnumerable<IDataDestination> DataDestinations { get; }
	}
}
