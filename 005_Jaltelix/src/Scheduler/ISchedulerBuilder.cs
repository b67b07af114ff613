using Quartz;

namespace Jaltelix.Scheduler
{
	/// <summary>
	/// Implemented by the container's typed factory: GetSyncScheduler resolves the component named
	/// "SyncScheduler".
	/// </summary>
	public interface ISchedulerBuilder
	{
		IScheduler GetSyncScheduler();
	}
}
