/*
 * Platform name constants; the text of the Android constant differs from its name, so compare
 * against these constants.
 */
namespace Smartphone.Core.Device
{
    public static class Platform
    {
        public const string Windows = "Windows";
        public const string Android = "Droid";
        public const string IPhone = "iPhone";
    }
}
