using System;
using System.IO;
using Android.Content.Res;
using Smartphone.App.Android;
using Smartphone.App.Android.UI.Activities;
using Xunit;

// the app keeps its state in statics (service registry, theme), as on the phone: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Smartphone.App.Tests
{
    /// <summary>
    /// The app's resources registered as the host runner registers them (the layouts beside the app assembly),
    /// and the main activity showing its layout.
    /// </summary>
    internal static class AppHost
    {
        static AppHost()
        {
            Resources.RegisterResourceClass(typeof(Resource), Path.Combine(AppContext.BaseDirectory, "Resources"));
        }

        public static MainActivity MainActivity()
        {
            var activity = new MainActivity();
            activity.SetContentView(Resource.Layout.MainActivity);
            return activity;
        }
    }
}
