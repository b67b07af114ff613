/*
 * An empty interface; it declares no members for implementers.
 */
namespace Jaltelix.Windows
{
	public interface IWindowsProcessJob
	{
	}
}
