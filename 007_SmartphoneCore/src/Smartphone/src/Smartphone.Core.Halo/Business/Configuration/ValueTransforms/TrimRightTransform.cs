/*
 * Strips all trailing copies of Value, so "7.00" with '0' gives "7."; null stays null.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class TrimRightTransform : IValueTransform
    {
        public char Value;
        public string? Transform(string? value)
        {
            return value?.TrimEnd(Value);
        }
    }
}
