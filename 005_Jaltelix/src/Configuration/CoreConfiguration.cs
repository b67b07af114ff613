/*
 * Core settings section, where StartSchedulers defaults to true and MaxNumberOfParallelSyncTasks
 * to 10.
 */
namespace Jaltelix.Configuration
{
	public class CoreConfiguration
	{
		public bool StartSchedulers { get; set; } = true;
		public int MaxNumberOfParallelSyncTasks { get; set; } = 10;
	}
}
