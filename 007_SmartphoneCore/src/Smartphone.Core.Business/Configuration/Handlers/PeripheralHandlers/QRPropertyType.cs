/*
 * Selects between the two provisioning URL properties, ProvisioningUrl and MCSProvisioningUrl.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public enum QRPropertyType
    {
        ProvisioningUrl,
        MCSProvisioningUrl
    }
}
