/*
 * Base class for kernel events. Subclasses supply the run itself plus the group, type, priority
 * and display name that KernelContext uses to select, order and log them. Ok() builds a successful
 * result that allows continuing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WebCore.Kernel
{
    public abstract class AbstractKernelEvent : IKernelEventAsync
    {
        public abstract Task<KernelEventCompletedArguments> ExecuteAsync();

        public abstract string EventGroup { get; }
        public abstract string EventType { get; }
        public abstract int Priority { get; }
        public abstract string DisplayName { get; }

        protected KernelEventCompletedArguments Ok()
        {
            return new KernelEventCompletedArguments
            {
                AllowContinue = true,
                KernelEventSucceeded = true,
                Issues = new List<KernelEventIssue>()
            };
        }
    }
}
