/*
 * Pairs a system name with a URL; IsValid requires both to be non-null and non-empty.
 */
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework
{
    public class ProvisioningInfo
    {
        public string System { get; set; }

        public string Url { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(System) && !string.IsNullOrEmpty(Url);
        }
    }
}
