/*
 * Ways to compare values when sorting a field, such as plain string, numeric or natural string
 * order.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum SortFieldType
    {
        String,
        Numeric,
        Boolean,
        DateTime,
        Double,
        DetectNumeric,
        Long,
        NaturalString
    }
}
