/*
 * A barcode scanner that raises BarcodeRead, is turned on and off through ScannerEnabled, is
 * opened and closed, and can be triggered in software when SoftTriggerSupported is true.
 */
using System;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Device.Scanning
{
    public interface IScanner
    {
        event EventHandler<BarcodeReadEventArgs> BarcodeRead;
        bool ScannerEnabled { get; set; }
        bool SoftTriggerSupported { get; }
        bool IsInBuiltScanner { get; }
        void SoftTrigger();
        void Open();
        void Close();
        void InitializeScannerOnConfigChange();
    }
}
