/*
 * Maps one source object to zero or more destination objects; the generic form adds a typed Map
 * beside the untyped one.
 */
using System;
using System.Collections.Generic;

namespace Jaltelix.DataSource
{
	public interface IDestinationMapper
	{
		IEnumerable<object> Map(object source);
		Type GetDestinationType();
	}

	public interface IDestinationMapper<TSource, TDestination> : IDestinationMapper
	{
		IEnumerable<TDestination> Map(TSource source);
	}
}
