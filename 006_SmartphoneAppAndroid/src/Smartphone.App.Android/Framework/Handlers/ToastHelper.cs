/*
 * Shared toast pacing state; the duration and last show time are in milliseconds.
 */
namespace Smartphone.App.Android.Framework.Handlers
{
    public static class ToastHelper
    {
        public static int ToastDuration = 4000;
        public static long LastToastShowTime = 0;
    }
}
