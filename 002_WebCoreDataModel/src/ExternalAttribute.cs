using System;

namespace WebCore.Data.Model
{
	/// <summary>
	/// Allowed once per class or property; the parameterless form leaves ExternalName null and both
	/// flags false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class ExternalAttribute : Attribute
	{
		/// <summary>
		/// The name that the item should be exported as.
		/// </summary>
		public string ExternalName { get; private set; }

		/// <summary>
		/// If true, the item will be imported into the object when given an object with a matching name.
		/// </summary>
		public bool Importable { get; private set; }

		/// <summary>
		/// When attached to a property, the property will be used as an alternate identifier for the item being imported.
		/// </summary>
		public bool AlternateIdentifier { get; set; }

		public ExternalAttribute()
		{
		}

		/// <summary>
		/// Importable is fixed once constructed, but AlternateIdentifier keeps a public setter, so
		/// a named argument on the attribute usage can still set it.
		/// </summary>
		public ExternalAttribute(string externalName, bool importable = false, bool alternateIdentifier = false)
		{
			this.ExternalName = externalName;
			this.Importable = importable;
			this.AlternateIdentifier = alternateIdentifier;
		}
	}
}
