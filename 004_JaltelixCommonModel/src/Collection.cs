/*
 * Holds a named table of columns and records, where the records come either from a stored sequence
 * or, when none is set, from a supplied function.
 */
using System;
using System.Collections.Generic;

namespace Jaltelix.Common.Model
{
    public sealed class Collection
    {
        private readonly Func<IEnumerable<Record>> recordFunc;
        private IEnumerable<Record> records;
        public string Name { get; set; }
        public List<Column> Columns { get; set; }

        public IEnumerable<Record> Records
        {
            // The function runs again on every read while no sequence is stored, so its results
            // are not cached.
            get => records ?? recordFunc.Invoke();
            set => records = value;
        }

        private Dictionary<string, int> columnMap;

        public int GetColumnIndex(string name)
        {
            // The map is built once, from Columns as they are at that point; column names must be
            // unique, and an unknown name throws.
            if (columnMap == null)
            {
                columnMap = new Dictionary<string, int>();
                for (var i = 0; i < Columns.Count; i++)
                {
                    columnMap.Add(Columns[i].Name, i);
                }
            }

            return columnMap[name];
        }

        public Collection()
        {
            Columns = new List<Column>();
            records = new List<Record>();
        }

        public Collection(Func<IEnumerable<Record>> recordFunc)
        {
            this.recordFunc = recordFunc;
        }
    }
}
