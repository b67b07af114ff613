/*
 * Contract for one kernel event: an async run that reports its outcome, plus selection and
 * ordering keys.
 */
using System.Threading.Tasks;

namespace WebCore.Kernel
{
    public interface IKernelEventAsync
    {
        Task<KernelEventCompletedArguments> ExecuteAsync();
        string EventGroup { get; }
        string EventType { get; }
        int Priority { get; }
        string DisplayName { get; }
    }
}
