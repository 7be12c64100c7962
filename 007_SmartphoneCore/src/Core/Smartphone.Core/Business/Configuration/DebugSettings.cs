
/*
 * Plain settings holder with flags for hiding debug tools, ping and app reset, a profiling switch,
 * and two password strings.
 */
namespace Smartphone.Core.Business.Configuration
{
    public class DebugSettings
    {
        public bool HideDebugTools { get; set; }

        public bool HidePing { get; set; }

        public string DebugPagePassword { get; set; }

        public bool HideAppReset { get; set; }

        public string ProvisioningPassword { get; set; }

        public bool AllowProfiling { get; set; }
    }
}
