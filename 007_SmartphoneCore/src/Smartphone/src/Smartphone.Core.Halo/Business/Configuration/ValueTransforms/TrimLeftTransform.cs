/*
 * Strips all leading copies of Value, so "007" with '0' gives "7"; null stays null.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class TrimLeftTransform : IValueTransform
    {
        public char Value;
        public string? Transform(string? value)
        {
            return value?.TrimStart(Value);
        }
    }
}
