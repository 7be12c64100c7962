using System.Collections.Generic;

namespace Smartphone.Core.Device.Scanning
{
    /// <summary>
    /// This interface represents the contract for something that can swap out scanning implementations.
    /// It was used generating bluetooth support.
    /// </summary>
    public interface IMultipleScannerProvider
    {
        IEnumerable<ScannerDetails> GetScanners();
        /// <summary>
        /// SetSelected reports its outcome through ScannerOperationResult rather than a bool.
        /// </summary>
        ScannerOperationResult SetSelected(ScannerDetails details);
    }
}
