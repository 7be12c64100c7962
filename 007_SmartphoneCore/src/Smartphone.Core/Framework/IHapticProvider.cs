using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public interface IHapticProvider
    {
        void PlayDoubleHaptic(HapticFeedbackStyle style);
        void PlaySimpleHaptic(HapticFeedbackStyle style);
        void PlayComplexHaptic(List<iOSHapticDetail> details);
        void PlayComplexHaptic(List<AndroidHapticDetail> details);
    }
}
