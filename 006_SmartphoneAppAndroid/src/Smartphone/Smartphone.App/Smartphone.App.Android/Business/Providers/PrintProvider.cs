/*
 * Hands files to PrintActivity for printing. PrintFile wraps one name in a list for PrintFiles.
 * PrintFiles starts the activity from the app's current activity on the UI thread and passes the
 * names under the "FileName" extra.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Microsoft.AppCenter.Crashes;
using Serilog;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.App.Android.Business.Providers
{
    public class PrintProvider : Activity, IPrintProvider
    {
        public async Task<bool> PrintFile(string fileName)
        {
            return await PrintFiles(new List<string>() { fileName });
        }

        public async Task<bool> PrintFiles(List<string> files)
        {
            // Below API level 19 nothing is started and false is returned.
            if ((int)Build.VERSION.SdkInt < 19)
            {
                return false;
            }
            RunOnUiThread(() =>
            {
                Intent intent = new Intent(ApplicationState.Instance.CurrentActivity, typeof(PrintActivity));
                intent.PutStringArrayListExtra("FileName", files);
                ApplicationState.Instance.CurrentActivity.StartActivity(intent);
                return;
            });

            // True only means the activity start was posted to the UI thread, not that printing
            // finished.
            return true;
        }
    }
}
