/*
 * Value types a column can declare; Unknown is the default value.
 */
namespace Jaltelix.Common.Model
{
    public enum ColumnTypes
    {
        Unknown,
        String,
        Integer,
        Float,
        DateTime
    }
}
