/*
 * Scanner selection contract. It sets, gets, clears and invalidates the current ScannerType, holds
 * the current camera scanner, and keeps a registered ScanOperation that RunCurrentScanOperation
 * executes. HasOutstandingScanOperation reports whether one is pending.
 */
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface IScannerLogic
    {
        bool IsRugged { get; }
        string Platform { get; }
        ICameraScanner CurrentCameraScanner { get; set; }

        void SetCurrentScanner(ScannerType scannerType);

        Task<ScannerType> GetCurrentScannerType();

        void ClearCurrentScanner();

        void InvalidateScannerType(ScannerType st);

        bool IsScannerTypeValid(ScannerType st);

        bool HasOutstandingScanOperation { get; }

        void RegisterScanOperation(ScanOperation so);

        Task RunCurrentScanOperation();
    }

    /// <summary>
    /// Single is an alias of Scan, and Multiple and Batch are both aliases of ScanMultiple, so only
    /// two distinct values exist.
    /// </summary>
    public enum ScanOperationType
    {
        Scan,
        ScanMultiple,
        Single = Scan,
        Multiple = ScanMultiple,
        Batch = ScanMultiple
    }

    public enum ScannerType
    {
        /// <summary>
        /// Default is 0, the value an unset ScannerType holds.
        /// </summary>
        Default,
        Evsanix,
        ZXing,
        BarcodeCSC
    }
}
