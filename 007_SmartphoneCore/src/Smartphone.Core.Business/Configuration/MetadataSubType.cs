/*
 * Finer type of a metadata property; Default aliases General (6), while the zero value,
 * default(MetadataSubType), is Alpha.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum MetadataSubType
    {
        Alpha,
        Numeric,
        AlphaNumeric,
        Email,
        NumericDecimal,
        NumericWithAlpha,
        General,
        Restricted,
        String,
        Double,
        DateTime,
        Int,
        Long,
        Data,
        Default = General
    }
}
