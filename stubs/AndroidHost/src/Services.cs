// Stand-in for the network that takes the phone to the outside services the app calls at fixed addresses (the configuration service, Stripe, MyGeotab): the runner points their settings at the server stand-in.
using Stripe;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>MyGeotab at <paramref name="url"/> ("http://127.0.0.1:5080/"): the app's setting for it, by default https://my.geotab.com/.</summary>
        public static void UseGeotab(string url)
        {
            Smartphone.Core.Settings.AppSettings.GeotabUrl = url;
        }

        /// <summary>The app's configuration service at <paramref name="url"/> before the provisioning page names one: the app's setting for it, by default today's address.</summary>
        public static void UseConfigService(string url)
        {
            Smartphone.Core.Settings.AppSettings.MCSProvisioningUrl = url;
        }

        /// <summary>
        /// Stripe at <paramref name="apiBase"/>: Stripe.net's client with that API base, set up as an app sets up Stripe.net with its
        /// publishable key. The app's payment provider sets the key it is given before each call, and Stripe.net builds a client for
        /// api.stripe.com again when that key is another, so the caller passes this same key.
        /// </summary>
        public static void UseStripe(string apiBase, string publishableKey)
        {
            StripeConfiguration.ApiKey = publishableKey;
            StripeConfiguration.StripeClient = new StripeClient(publishableKey, apiBase: apiBase.TrimEnd('/'));
        }
    }
}
