/*
 * A placeholder data source that exposes only a fixed name.
 */
namespace Jaltelix.DataSource
{
	public class DummyDataSource : IDataSource
	{
		public string Name => "Dummy Datasource";
		
	}
}
