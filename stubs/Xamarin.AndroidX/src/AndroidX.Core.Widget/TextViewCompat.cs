// Stand-in for AndroidX.Core.Widget.TextViewCompat (Xamarin.AndroidX): auto-sizing of text views.
using Android.Widget;

namespace AndroidX.Core.Widget
{
    public sealed partial class TextViewCompat : Java.Lang.Object
    {
        public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit)
        {
            if (textView is AndroidX.AppCompat.Widget.AppCompatTextView appCompat)
            {
                appCompat.AutoSizeConfiguration = (autoSizeMinTextSize, autoSizeMaxTextSize, autoSizeStepGranularity, unit);
            }
        }
    }
}
