using System;

namespace WebCore.Data.Model
{
	/// <summary>
	/// Flags a class whose data can be imported; Insertable defaults to true when no argument is
	/// given.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ImportableAttribute : Attribute
	{
		/// <summary>
		/// True if the system is able to be inserted.
		/// </summary>
		public bool Insertable { get; private set; }

		public ImportableAttribute(bool insertable = true)
		{
			Insertable = insertable;
		}
	}
}
