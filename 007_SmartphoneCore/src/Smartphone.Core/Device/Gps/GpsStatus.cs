namespace Smartphone.Core.Device.Gps
{
    /// <summary>
    /// Status enum for Gps Service.
    /// </summary>
    public enum GpsStatus
    {
        /// <summary>
        /// The service hasnt been started yet.
        /// </summary>
        NotStarted = -1,

        /// <summary>
        /// The service is in an unknown state.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The service is disabled.
        /// </summary>
        Disabled = 1,

        /// <summary>
        /// The service is enabled.
        /// </summary>
        Enabled = 2,

        /// <summary>
        /// The service is enabled only when the app is in use.
        /// </summary>
        WhileInUse = 3,

        /// <summary>
        /// The device has no location service.
        /// </summary>
        NotSupported = 4,

        /// <summary>
        /// The service asks the device for positions.
        /// </summary>
        Active = 5,

        // the names the Android services give the states above: a position service is made enabled, not yet asking
        // (NotInitialized), asks while Active and is NotInitialized again once stopped
        NotInitialized = Enabled,
        NotDetermined = Unknown,
        NotEnabled = Disabled,
        TurnedOff = Disabled,
        Unauthorized = Disabled,
        Authorized = Enabled,
        AuthorizedWhileUsing = WhileInUse
    }
}
