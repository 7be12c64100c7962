/*
 * Broad value types a metadata property may have, from String to UniversalTime.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum MetadataType
    {
        String,
        Boolean,
        List,
        Object,
        Time,
        Calculated,
        DateTimeOffset,
        UniversalTime
    }
}
