/*
 * Activity that hands its lifecycle to a HoneywellScanner created in the constructor and passed
 * with this activity's acw Guid to HoneywellScanner.Set.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    public class ScanActivity : ScanBaseActivity<HoneywellScanner>
    {
        public ScanActivity()
        {
            var scanner = new HoneywellScanner();
            HoneywellScanner.Set(acw, scanner);
        }

        public override void CallScanner(Action<HoneywellScanner> action)
        {
            // The scanner is fetched through HoneywellScanner.Get(acw) on every call, and the
            // action is skipped when it returns null.
            var scanner = HoneywellScanner.Get(acw);
            if (scanner != null) action(scanner);
        }

        public void InitializeScannerOnConfigChange()
            => CallScanner((i) => { i.InitializeScannerOnConfigChange(); });
    }
}
