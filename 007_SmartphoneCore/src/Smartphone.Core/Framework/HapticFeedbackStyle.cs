/*
 * Haptic styles from Light to Heavy, plus Success, taken by IHapticProvider.
 */
namespace Smartphone.Core.Framework
{
    public enum HapticFeedbackStyle
    {
        Light,
        Medium,
        Heavy,
        Success
    }
}
