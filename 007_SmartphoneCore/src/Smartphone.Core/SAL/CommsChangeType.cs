namespace Smartphone.Core.SAL
{
    /// <summary>
    /// What changed that could impact comms
    /// </summary>
    public enum CommsChangeType
    {
        NetworkChange,
        EnvironmentChange,
        EnvironmentDown
    }

    /// <summary>
    /// How to deliver move connect 
    /// </summary>
    public enum DeliveryConnectLogonMode
    {
        /// <summary>
        /// MobileAlias is value 0, which is what an unset logon mode holds.
        /// </summary>
        MobileAlias,
        UserName
    }
}
