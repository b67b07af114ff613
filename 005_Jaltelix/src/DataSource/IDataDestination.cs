/*
 * A named data destination; because it is IDisposable, whoever holds it disposes it.
 */
using System;

namespace Jaltelix.DataSource
{
	public interface IDataDestination : IDisposable
	{
		string Name { get; }
	}
}
