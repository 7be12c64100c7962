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
        Restricted
    }
}
