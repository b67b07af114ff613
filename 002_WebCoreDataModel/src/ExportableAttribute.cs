/*
 * Marker attribute with no data, allowed once per class.
 */
using System;

namespace WebCore.Data.Model
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ExportableAttribute : Attribute
	{
		public ExportableAttribute()
		{
		}
	}
}
