/*
 * Base for mappers that turn one source object into a sequence of destination objects. Subclasses
 * supply MapData, and both Map overloads delegate to it; the untyped overload casts the source and
 * boxes each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebCore.Logging;

namespace Jaltelix.DataSource
{
	public abstract class DestinationMapper<TSource, TDestination> : IDestinationMapper<TSource, TDestination>
	{
		protected abstract IEnumerable<TDestination> MapData(TSource source);

		public IEnumerable<TDestination> Map(TSource source)
		{
			return MapData(source);
		}

		public IEnumerable<object> Map(object source)
		{
			return MapData((TSource) source).Cast<object>();
		}

		public Type GetDestinationType()
		{
			return typeof(TDestination);
		}
	}
}
