/*
 * A placeholder destination that has a fixed name and whose Dispose does nothing.
 */
namespace Jaltelix.DataSource
{
	public class DummyDataDestination : IDataDestination
	{
		public string Name => "Dummy Data destination";

		public void Dispose()
		{
			
		}
	}
}
