namespace Smartphone.Core.Device
{
    /// <summary>
    /// This interface is used on the initial startup of the device.
    /// </summary>
    public interface IPlatformConfigurationProvider
    {
        string Tenant { get;  }
        /// <summary>
        /// This is typed as UserNameSource, whose value 0 is Default.
        /// </summary>
        UserNameSource UserNameSouce { get; }
        string UserName { get; }
    }
}
