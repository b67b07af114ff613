/*
 * A generic store keyed by string id; Insert, Update and Delete each accept one or more items.
 */
using System.Collections.Generic;

namespace Jaltelix.Repository
{
	public interface IRepository<T>
	{
		IEnumerable<T> Select();
		T Select(string id);
		void Insert(params T[] obj);
		void Update(params T[] obj);
		void Delete(string id);
		void Delete(params T[] obj);
		void Clear();
	}
}
