using System;

namespace WebCore.Logging
{
    /// <summary>
    /// Marks a method whose calls are meant to be logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogAttribute : Attribute
    {
        public LogAttribute(bool log)
        {
        }
    }
}
