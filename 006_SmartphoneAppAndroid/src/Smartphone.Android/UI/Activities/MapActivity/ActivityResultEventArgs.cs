/*
 * Bundles an activity result's request code, result code and returned intent into one object.
 */
using Android.App;
using Android.Content;

namespace Smartphone.App.Android.UI.Activities
{
    public class ActivityResultEventArgs
    {
        public int RequestCode { get; set; }
        public Result ResultCode { get; set; }
        public Intent Data { get; set; }
    }
}
