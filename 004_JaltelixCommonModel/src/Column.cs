/*
 * Describes one collection column: its name, value type, length and primary-key flag.
 */
namespace Jaltelix.Common.Model
{
    public class Column
    {
        public string Name { get; set; }
        public ColumnTypes ColumnType { get; set; }
        public int ColumnLength { get; set; }
        public bool IsPrimaryKey { get; set; }
    }
}
