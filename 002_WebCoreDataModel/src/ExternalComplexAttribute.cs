/*
 * Sealed variant of ExternalAttribute for classes or properties; its constructor passes the name
 * and importable on, leaving AlternateIdentifier false.
 */
using System;

namespace WebCore.Data.Model
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public sealed class ExternalComplexAttribute : ExternalAttribute
	{
		public ExternalComplexAttribute()
		{
		}

		public ExternalComplexAttribute(string externalName, bool importable = false)
			: base(externalName, importable)
		{
		}
	}
}
