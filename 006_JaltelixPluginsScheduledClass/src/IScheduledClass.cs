/*
 * Contract for container-resolved classes that the scheduled job awaits once per run.
 */
using System.Threading.Tasks;

namespace Jaltelix.Plugins.ScheduledClass
{
	public interface IScheduledClass
	{
		Task Execute();
	}
}
