/*
 * Factory through which callers obtain an IKernelContext from Create.
 */
namespace WebCore.Kernel
{
    public interface IKernelContextFactory
    {
        IKernelContext Create();
    }
}
