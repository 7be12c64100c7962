/*
 * Keeps the process-wide .NET default web proxy in step with Android's proxy setting. The receiver
 * listens for the proxy-change broadcast. On each one it recomputes the proxy and then refreshes
 * the REST client factory's cache. SetDefaultProxy is static, so it can also be called without a
 * broadcast.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Android.BroadcastReceivers
{
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionProxyChange })]
    public class ProxyChangedReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            SetDefaultProxy();
            // Runs after DefaultWebProxy has been replaced, so the refresh happens with the new
            // proxy already in place.
            ServiceRegistry.RequireService<IRestClientFactory>().RefreshCache();
        }

        public static void SetDefaultProxy()
        {
            // Above API 22 the proxy comes from ConnectivityManager.DefaultProxy; older versions
            // read the JVM http.proxyHost and http.proxyPort properties.
            if ((int) Build.VERSION.SdkInt > 22)
            {
                var cm = (ConnectivityManager) Application.Context.GetSystemService(Context.ConnectivityService);
                if (cm.DefaultProxy != null)
                {
                    System.Net.WebRequest.DefaultWebProxy =
                        new System.Net.WebProxy(cm.DefaultProxy.Host, cm.DefaultProxy.Port);
                }
                else
                {
                    // No proxy reported means the proxy is cleared to null rather than left at the
                    // previous value.
                    System.Net.WebRequest.DefaultWebProxy = null;
                }
            }
            else
            {
                var proxyHost = Java.Lang.JavaSystem.GetProperty("http.proxyHost");
                var proxyPort = Java.Lang.JavaSystem.GetProperty("http.proxyPort");
                // Host and port must both be non-empty. int.Parse throws if the port property is
                // not a number.
                if (!string.IsNullOrEmpty(proxyHost) && !string.IsNullOrEmpty(proxyPort))
                {
                    System.Net.WebRequest.DefaultWebProxy =
                        new System.Net.WebProxy(proxyHost, int.Parse(proxyPort));
                }
                else
                {
                    System.Net.WebRequest.DefaultWebProxy = null;
                }
            }
        }
    }
}
