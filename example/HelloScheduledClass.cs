using System.Threading.Tasks;
using Jaltelix.Plugins.ScheduledClass;
using WebCore.Logging;

namespace Jaltelix.Example
{
	/// <summary>
	/// A user's class that the ScheduledClass plug-in runs on a schedule.
	/// </summary>
	public class HelloScheduledClass : IScheduledClass
	{
		private readonly ILoggingService loggingService;

		public HelloScheduledClass(ILoggingService loggingService)
		{
			this.loggingService = loggingService;
		}

		public Task Execute()
		{
			loggingService.Info("Hello from the example scheduled class");
			return Task.CompletedTask;
		}
	}
}
