/*
 * Holds one row of a collection as an untyped array of values.
 */
namespace Jaltelix.Common.Model
{
    public class Record
    {
        public object[] Values { get; set; }
    }
}
