using Android.Content;

namespace Smartphone.App.Android.Business.Android
{
    public static class AppNameHelper
    {
        /// <summary>
        /// The app's name as the launcher shows it (the application label), e.g. for the title of a service's notification.
        /// </summary>
        public static string GetAppName(Context context)
        {
            return context.Resources.GetString(Resource.String.app_name);
        }
    }
}
