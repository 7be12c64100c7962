/*
 * Launcher entry that leaves no history: it starts MainActivity and finishes itself.
 */
namespace Smartphone.App.Android.UI.Activities;

using System;
using global::Android.App;
using global::Android.OS;
using global::Android.Content;
using Business.Util;

[Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
public class SplashActivity : Activity {
  protected override void OnCreate(Bundle bundle) {
    base.OnCreate(bundle);
    OrientationHelper.SetOrientation(this);

    // A launcher relaunch into a task that already has activities just finishes, returning the
    // user to that task without opening another MainActivity.
    if (!IsTaskRoot
        && Intent.HasCategory(Intent.CategoryLauncher)
        && Intent.Action != null
        && string.Equals(Intent.Action, Intent.ActionMain, StringComparison.CurrentCultureIgnoreCase))
    {
      Finish();
      return;
    }

    StartActivity(typeof(MainActivity));

    Finish();
  }
}
