/*
 * Ordered concurrency levels; KernelContext compares them with >=, so reordering them changes
 * behaviour.
 */
namespace WebCore.Kernel
{
    public enum KernelEventParallelismTypes
    {
        Synchronously,
        SynchronousTypesParallelTasks,
        ParallelTypesAndTasks,
        ParallelTypesAndTasksNoWait,
    }
}
