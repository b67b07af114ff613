/*
 * Raised when a kernel event result forbids continuing. Both constructors use the same fixed
 * message, and one also carries the underlying exception.
 */
using System;

namespace WebCore.Kernel
{
    [Serializable]
    public class KernelEventIncompleteException : Exception
    {
        private const string DefaultExceptionMessage = "Some of the kernel events have failed! Check the log file for any specifics.";

        public KernelEventIncompleteException() : base(DefaultExceptionMessage)
        { }

        public KernelEventIncompleteException(Exception innerException) : base(DefaultExceptionMessage, innerException)
        { }
    }
}
