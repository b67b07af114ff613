/*
 * A data source that exposes only its Name.
 */
namespace Jaltelix.DataSource
{
	public interface IDataSource
	{
		string Name { get; }
	}
}
