/*
 * Binds the Core, Database and Logging sections of an optional JSON file onto section objects,
 * which Get<T> then hands out by type.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using WebCore.Configuration;

namespace Jaltelix.Configuration
{
	/// <summary>
	/// Settings read from Jaltelix.json beside the program; a missing file or value keeps the
	/// defaults.
	/// </summary>
	public class JaltelixConfiguration : IJaltelixConfiguration
	{
		public JaltelixConfiguration()
		{
			var settings = new ConfigurationBuilder()
				.SetBasePath(AppContext.BaseDirectory)
				.AddJsonFile("Jaltelix.json", optional: true)
				.Build();
			// The property initializers run before this body, so Bind fills objects that already
			// exist and unset keys keep their defaults.
			settings.GetSection("Core").Bind(Core);
			settings.GetSection("Database").Bind(Database);
			settings.GetSection("Logging").Bind(Logging);
		}

		public CoreConfiguration Core { get; } = new CoreConfiguration();
		public DatabaseConfiguration Database { get; } = new DatabaseConfiguration();
		public LoggingConfiguration Logging { get; } = new LoggingConfiguration();

		public T Get<T>()
		{
			// A type that matches no section gives default(T), which is null for a class.
			return new object[] { Core, Database, Logging }.OfType<T>().FirstOrDefault();
		}
	}
}
