/*
 * Removes leading and trailing white space; null passes through as null.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class TrimWhitespaceTransform : IValueTransform
    {
        public string? Transform(string? value)
        {
            return value?.Trim();
        }
    }
}
