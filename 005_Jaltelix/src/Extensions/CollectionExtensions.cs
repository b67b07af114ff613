/*
 * Forces a collection's records to be read once into a list, so later reads do not repeat the
 * deferred work.
 */
using System;
using System.Linq;
using Jaltelix.Common.Model;

namespace Jaltelix.Extensions
{
	public static class CollectionExtensions
	{
		public static void ExecuteCollection(this Collection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}

			collection.Records = collection.Records.ToList();
		}
	}
}
