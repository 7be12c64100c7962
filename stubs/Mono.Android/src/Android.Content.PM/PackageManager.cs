// Stand-in for Android.Content.PM (Mono.Android): the package's own information, permissions and the manifest enums the app names.
using System;
using Android.App;

namespace Android.Content.PM
{
    /// <summary>Knows one package: the app itself, whose data folder is the host's.</summary>
    public partial class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        /// <summary>The version the app reports (the runner may set it).</summary>
        public static string VersionName { get; set; } = "1.0";

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo(packageName, VersionName);
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo(string packageName, string versionName)
        {
            PackageName = packageName;
            VersionName = versionName;
            ApplicationInfo = new ApplicationInfo(packageName);
        }

        public string PackageName { get; }

        public string VersionName { get; }

        public ApplicationInfo ApplicationInfo { get; }
    }

    public partial class ApplicationInfo : Java.Lang.Object
    {
        internal ApplicationInfo(string packageName)
        {
            PackageName = packageName;
        }

        public string PackageName { get; }

        /// <summary>The app's data folder.</summary>
        public string DataDir => ActivityHost.DataDirectory;

        /// <summary>The app's label: its string resource app_name (the manifest's @string/app_name), else the package name.</summary>
        public string LoadLabel(PackageManager pm)
        {
            int id = Android.Content.Res.Resources.FindId("string", "app_name", false);
            return id != 0 ? Android.Content.Res.Resources.Shared.GetString(id) : PackageName;
        }
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
        UiMode = 512,
    }

    [Flags]
    public enum ForegroundService
    {
        TypeLocation = 8,
    }

    public enum LaunchMode
    {
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Locked = 14,
    }
}
