/*
 * Names which platform configuration value is wanted: the default, the tenant, the user name or
 * the user name's source.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public enum PlatformConfigurationValue
    {
        Default,
        Tenant,
        UserNameSource,
        UserName
    }
}
