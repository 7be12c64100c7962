/*
 * Right-aligns the value by adding PadCharacter before it up to PadWidth characters; longer values
 * and null come back unchanged.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class PadLeftTransform : IValueTransform
    {
        public int PadWidth { get; set; }
        public char PadCharacter { get; set; }
        public string? Transform(string? value)
        {
            return value?.PadLeft(PadWidth, PadCharacter);
        }
    }
}
