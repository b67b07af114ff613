using System;

namespace WebCore.Data.Model
{
	/// <summary>
	/// Record of a migration that has been applied; the Id is assigned by the database, so it stays
	/// null until the record is stored.
	/// </summary>
	public class DatabaseMigration
		: IHasIdentity
	{
		/// <summary>
		/// The unique identifier for this migration in the database.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The version in the migration.
		/// </summary>
		public int Version { get; set; }

		/// <summary>
		/// A friendly name for the migration.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The type of migration that was run.
		/// </summary>
		public string MigrationType { get; set; }
	}
}
