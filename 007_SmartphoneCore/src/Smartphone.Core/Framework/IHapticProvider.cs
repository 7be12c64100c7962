/*
 * Haptic playback contract. Double and simple patterns take a HapticFeedbackStyle, and complex
 * patterns come as per-platform detail lists through two overloads.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public interface IHapticProvider
    {
        /// <summary>
        /// The style defaults to Medium here, while PlaySimpleHaptic requires one.
        /// </summary>
        void PlayDoubleHaptic(HapticFeedbackStyle style = HapticFeedbackStyle.Medium);
        void PlaySimpleHaptic(HapticFeedbackStyle style);
        void PlayComplexHaptic(List<iOSHapticDetail> details);
        void PlayComplexHaptic(List<AndroidHapticDetail> details);
    }
}
