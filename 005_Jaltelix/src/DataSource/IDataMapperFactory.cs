using System;

namespace Jaltelix.DataSource
{
	/// <summary>
	/// Implemented by the container's typed factory: resolves the given mapper type.
	/// </summary>
	public interface IDataMapperFactory
	{
		IDestinationMapper GetMapper(Type mapperType);
	}
}
