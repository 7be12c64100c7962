using Android.Views;

namespace Smartphone.App.Android.Framework.Util
{
    public static class WidgetHelper
    {
        public const int WrapContent = ViewGroup.LayoutParams.WrapContent;
    }
}
