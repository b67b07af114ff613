/*
 * One problem reported by a kernel event, with its message and exception.
 */
using System;

namespace WebCore.Kernel
{
    public class KernelEventIssue
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}
