/*
 * Contract for one shutdown step, which ShutdownService awaits in turn.
 */
using System.Threading.Tasks;

namespace WebCore.Kernel
{
    public interface IShutdownTask
    {
        Task Execute();
    }
}
