// Stand-in for AndroidX.Core.View (Xamarin.AndroidX): gravity constants and the background tint of tintable views.
using Android.Content.Res;

namespace AndroidX.Core.View
{
    public sealed partial class GravityCompat : Java.Lang.Object
    {
        public const int Start = 8388611;
    }

    public partial class ViewCompat : Java.Lang.Object
    {
        public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tintList)
        {
            switch (view)
            {
                case AndroidX.AppCompat.Widget.AppCompatEditText editText:
                    editText.SupportBackgroundTintList = tintList;
                    break;
                case AndroidX.AppCompat.Widget.AppCompatSpinner spinner:
                    spinner.SupportBackgroundTintList = tintList;
                    break;
                case AndroidX.AppCompat.Widget.AppCompatTextView textView:
                    textView.SupportBackgroundTintList = tintList;
                    break;
            }
        }
    }
}
