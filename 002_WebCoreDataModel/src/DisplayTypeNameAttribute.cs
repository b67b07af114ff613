/*
 * Class-only attribute that holds a display name and returns it unchanged from ToString;
 * subclasses inherit it, and a class carries at most one.
 */
using System;

namespace WebCore.Data.Model
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class DisplayTypeNameAttribute : Attribute
    {
        private readonly string displayName;

        public DisplayTypeNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }

        public override string ToString()
        {
            return this.displayName;
        }
    }
}
