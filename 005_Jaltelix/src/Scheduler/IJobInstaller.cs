namespace Jaltelix.Scheduler
{
	/// <summary>
	/// Adds its jobs to the scheduler before the scheduler starts.
	/// </summary>
	public interface IJobInstaller
	{
		void Install();
	}
}
