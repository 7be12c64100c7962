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

        // the names the Android services give the states above
        NotInitialized = NotStarted,
        NotDetermined = Unknown,
        NotEnabled = Disabled,
        TurnedOff = Disabled,
        Unauthorized = Disabled,
        Active = Enabled,
        Authorized = Enabled,
        AuthorizedWhileUsing = WhileInUse
    }
}
