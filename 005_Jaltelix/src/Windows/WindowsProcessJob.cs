/*
 * Implements IWindowsProcessJob with an empty body and no members.
 */
namespace Jaltelix.Windows
{
	public class WindowsProcessJob : IWindowsProcessJob
	{
	}
}
