/*
 * Holds the data sources and data destinations it is given. Each sequence is copied into a list
 * once at construction, so later reads never re-run the caller's sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jaltelix.DataSource
{
	public class DataSourceDestinationContext : IDataSourceDestinationContext
	{
		public DataSourceDestinationContext(IEnumerable<IDataSource> dataSources, IEnumerable<IDataDestination> dataDestinations)
		{
			DataSources = dataSources.ToList();
			DataDestinations = dataDestinations.ToList();
		}

		public IEnumerable<IDataSource> DataSources { get;  }
		public IEnumerable<IDataDestination> DataDestinations { get;  }
	}
}
