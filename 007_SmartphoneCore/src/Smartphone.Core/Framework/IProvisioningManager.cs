/*
 * Takes provisioning data as a string through Parse, or as a JToken through Set, and exposes
 * IsValid, Url and System.
 */
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework
{
    public interface IProvisioningManager
    {
        bool IsValid { get; }
        string Url { get; }
        string System { get; }

        bool Parse(string provisioningInfo);

        void Set(JToken provisioningInfo);
    }
}
