/*
 * Upper-cases the value using the current culture's rules; null stays null.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class ToUpperTransform : IValueTransform
    {
        public string? Transform(string? value)
        {
            return value?.ToUpper();
        }
    }
}
