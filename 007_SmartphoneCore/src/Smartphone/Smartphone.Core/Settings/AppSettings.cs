/*
 * Process-wide static defaults: the provisioning managers read their base URLs from here, and
 * because the fields are mutable statics, a runtime assignment affects every later reader.
 */
namespace Smartphone.Core.Settings
{
    public class AppSettings
    {
        public AppSettings()
        {
        }

        public static byte MessagingVersion = (byte)0;

        public static string MCSProvisioningUrl = "https://config-service.example/api/";

        public static string ProvisioningUrl = "https://agent-service.example/api/";

        public static string GeotabUrl = "https://my.geotab.com/";

        public static int ScaledPhotoHeight = 800;

    }
}
