namespace Smartphone.Core.Device.Scanning
{
    /// <summary>
    /// A scanner offered by an <see cref="IMultipleScannerProvider"/>.
    /// </summary>
    public class ScannerDetails
    {
        /// <summary>
        /// Identifies the scanner to its provider.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name shown to the user.
        /// </summary>
        public string Name { get; set; }
    }
}
