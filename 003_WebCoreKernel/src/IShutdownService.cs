/*
 * Contract for a service that runs the application's shutdown steps.
 */
using System.Threading.Tasks;

namespace WebCore.Kernel
{
    public interface IShutdownService
    {
        Task Shutdown();
    }
}
