/*
 * Multiplies a font size by 1.3 and drops the fraction, so 11 becomes 14.
 */
namespace Smartphone.Core.Framework
{
    public static class FontHelpers
    {
        public static float ToWP8(this float f)
        {
            return (int)(f * 1.3);
        }
    }
}
