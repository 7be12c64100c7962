// Stand-in plumbing (Mono.Android): lets the SDK stand-ins built on Mono.Android draw into and read the pixels behind Android.Graphics.Bitmap and hand out content URIs.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZXing.Net.Mobile")]
[assembly: InternalsVisibleTo("Xamarin.AndroidX")]
[assembly: InternalsVisibleTo("Xamarin.Android.Glide")]
[assembly: InternalsVisibleTo("GoogleMapsUtils")]
[assembly: InternalsVisibleTo("LinkOS.Plugin")]
[assembly: InternalsVisibleTo("ZebraBarcodeScannerSDK")]
[assembly: InternalsVisibleTo("Xamarin.GooglePlayServices")]
