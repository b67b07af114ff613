/*
 * Marker attribute with no data, placed at most once per property.
 */
using System;

namespace WebCore.Data.Model
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class MatchableAttribute : Attribute
	{
		public MatchableAttribute()
		{
		}
	}
}
