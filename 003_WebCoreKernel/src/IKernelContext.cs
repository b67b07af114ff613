/*
 * Contract for running kernel events chosen by EventType, chosen by EventGroup, or passed
 * directly, with the parallelism type setting how much runs concurrently.
 */
using System.Threading.Tasks;
using WebCore.Logging;

namespace WebCore.Kernel
{
    public interface IKernelContext
    {
        [Log(true)]
        Task RunKernelEventsAsync(KernelEventParallelismTypes parallelismType, params string[] types);

        [Log(true)]
        Task RunKernelEventGroupsAsync(KernelEventParallelismTypes parallelismType, params string[] groups);

        [Log(true)]
        Task RunKernelEventsAsync(KernelEventParallelismTypes parallelismType, params IKernelEventAsync[] events);
    }
}
