// Stand-in plumbing (Xamarin.AndroidX): calls into platform members that another helper is writing (ViewGroup children, Activity and Context callbacks); bound late until the merge, then they become direct calls.
namespace AndroidX.Platform
{
    internal static class Late
    {
        public static void AddView(Android.Views.ViewGroup parent, Android.Views.View child) => ((dynamic)parent).AddView(child);

        public static void RemoveAllViews(Android.Views.ViewGroup parent) => ((dynamic)parent).RemoveAllViews();

        public static void RunOnUiThread(Android.App.Activity activity, System.Action action) => ((dynamic)activity).RunOnUiThread(action);

        public static void OnRequestPermissionsResult(Android.App.Activity activity, int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) =>
            ((dynamic)activity).OnRequestPermissionsResult(requestCode, permissions, grantResults);

        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Context context, int id) => ((dynamic)context).Resources.GetDrawable(id);
    }
}
