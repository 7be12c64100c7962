/*
 * Registers an unexported FileProvider under the app's applicationId plus ".provider" authority,
 * granting per-URI permissions for the paths listed in the provider_paths XML resource.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace Smartphone.App.Android.Business.Providers
{
    [ContentProvider(new string[] { "${applicationId}.provider" },
        Exported = false,
        GrantUriPermissions = true)]

    [MetaData("android.support.FILE_PROVIDER_PATHS",
        Resource = "@xml/provider_paths")]
    public class CustomFileProvider : FileProvider
    {
    }

}
