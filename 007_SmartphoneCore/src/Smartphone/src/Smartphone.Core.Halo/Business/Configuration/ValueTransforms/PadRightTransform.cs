/*
 * Left-aligns the value by adding PadCharacter after it up to PadWidth characters; longer values
 * and null come back unchanged.
 */
namespace Smartphone.Core.Business.Configuration.ValueTransforms
{
    public class PadRightTransform : IValueTransform
    {
        public int PadWidth { get; set; }
        public char PadCharacter { get; set; }
        public string? Transform(string? value)
        {
            return value?.PadRight(PadWidth, PadCharacter);
        }
    }
}
