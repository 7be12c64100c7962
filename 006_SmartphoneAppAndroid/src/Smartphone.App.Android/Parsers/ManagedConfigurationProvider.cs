/*
 * Reads the tenant and the user-name source once, at construction, from the app restrictions
 * delivered by device management.
 */
using Smartphone.Core.Device;
using Android.Content;
using Android.OS;

namespace Smartphone.App.Android.Business.Providers
{
    public class ManagedConfigurationProvider : IPlatformConfigurationProvider
    {
        private const string TenantKey = "tenant";
        private const string UserNameSourceKey = "userNameSource";

        /// <summary>
        /// If the restrictions service or bundle is missing, Tenant stays null and UserNameSouce
        /// keeps its enum default. Only the value "deviceid", compared ignoring case, selects
        /// DeviceId.
        /// </summary>
        public ManagedConfigurationProvider(Context context)
        {
            var restrictionsManager = (RestrictionsManager)context.GetSystemService(Context.RestrictionsService);
            var appRestrictions = restrictionsManager?.ApplicationRestrictions;
            if (appRestrictions != null)
            {
                if (appRestrictions.ContainsKey(TenantKey))
                {
                    Tenant = appRestrictions.GetString(TenantKey);
                }
                if (appRestrictions.ContainsKey(UserNameSourceKey) && string.Equals(appRestrictions.GetString(UserNameSourceKey), "deviceid", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    UserNameSouce = UserNameSource.DeviceId;
                }
            }
        }

        public string Tenant { get; }

        public UserNameSource UserNameSouce { get; }

        public string UserName { get; }
    }
}
