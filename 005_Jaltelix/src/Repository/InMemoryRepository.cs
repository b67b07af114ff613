/*
 * Keeps records of T in a process-wide concurrent dictionary keyed by Id, and gives each inserted
 * record a new sequential Id from a shared counter. Both fields are static, so every instance for
 * the same T shares one store, while each different T has a store of its own.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WebCore.Data.Model;

namespace Jaltelix.Repository
{
    public class InMemoryRepository<T> : IRepository<T> where T : IHasIdentity
    {
        private static readonly ConcurrentDictionary<string, T> Database = new ConcurrentDictionary<string, T>();
        private static int numberGenerator = 0;

        private static int GetNextDatabaseNumber()
        {
            return Interlocked.Increment(ref numberGenerator);
        }

        public IEnumerable<T> Select()
        {
            // Returns a copied list, so later inserts or removals do not disturb an enumeration
            // already in progress.
            return Database.Values.ToList();
        }

        public T Select(string id)
        {
            return Database.TryGetValue(id, out var value) ? value : default(T);
        }

        public void Insert(params T[] obj)
        {
            foreach (var o in obj)
            {
                Insert(o);
            }
        }

        private void Insert(T obj)
        {
            // Insert always overwrites Id, so the first records after start or after Clear get
            // "1", "2", "3" and so on.
            obj.Id = GetNextDatabaseNumber().ToString();
            Database.AddOrUpdate(obj.Id, obj, (s, arg2) => obj);
        }

        public void Update(params T[] obj)
        {
            foreach (var o in obj)
            {
                Update(o);
            }
        }

        private void Update(T obj)
        {
            // Update and Delete throw KeyNotFoundException for an unknown Id; in the params
            // overloads, items handled before the failing one stay applied.
            if (!Database.ContainsKey(obj.Id))
            {
                throw new KeyNotFoundException($"No record was found with key: {obj.Id}");
            }
            Database.AddOrUpdate(obj.Id, obj, (s, arg2) => obj);
        }

        public void Delete(string id)
        {
            if (!Database.ContainsKey(id))
            {
                throw new KeyNotFoundException($"No record was found with key: {id}");
            }

            Database.TryRemove(id, out T removedValue);

            if (removedValue == null)
            {
                throw new System.Exception($"Could not remove record from database with key: {id}");
            }
        }

        public void Delete(params T[] obj)
        {
            foreach (var o in obj)
            {
                Delete(o.Id);
            }
        }

        public void Clear()
        {
            Database.Clear();
            numberGenerator = 0;
        }
    }
}
