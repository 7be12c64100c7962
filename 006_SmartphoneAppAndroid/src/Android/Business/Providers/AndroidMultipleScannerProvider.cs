using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Smartphone.App.Android.UI.Activities.ScanActivity;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.BluetoothScanner.RS507;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Scanning.Bluetooth.SecretCode;
using Smartphone.Core.Framework;
using BluetoothDevice = Smartphone.Core.Device.Scanning.Bluetooth.BluetoothDevice;

namespace Smartphone.App.Android.Business.Providers
{
    /// <summary>
    /// The scanners the phone offers the forms: its in-built reader and the paired Bluetooth scanners (RS507 and Secret Code).
    /// The one selected becomes the forms' active scanner.
    /// </summary>
    public class AndroidMultipleScannerProvider : IMultipleScannerProvider
    {
        private const string InBuiltScannerId = "InBuilt";

        public IEnumerable<ScannerDetails> GetScanners()
        {
            var scanners = new List<ScannerDetails>();
            if (ApplicationState.Instance.CurrentActivity is ScanActivity)
            {
                scanners.Add(new ScannerDetails { Id = InBuiltScannerId, Name = "In-built scanner" });
            }

            var paired = BluetoothAdapter.DefaultAdapter?.BondedDevices ?? new List<global::Android.Bluetooth.BluetoothDevice>();
            scanners.AddRange(paired.Select(d => new BluetoothDevice(d.Name, d.Address))
                .Where(d => d.Model == BluetoothModel.RS507 || d.Model == BluetoothModel.SecretCode)
                .Select(d => new ScannerDetails { Id = d.Address, Name = d.Name }));
            return scanners;
        }

        public ScannerOperationResult SetSelected(ScannerDetails details)
        {
            var result = new ScannerOperationResult();
            try
            {
                // The scanner in use lets go of its connection before another one takes it
                DynamicFormViewModelShared.ClearActiveScanner();
                var scanner = details.Id == InBuiltScannerId ? InBuiltScanner() : BluetoothScanner(details);
                result.Success = scanner != null && DynamicFormViewModelShared.SetActiveScanner(scanner);
            }
            catch (InvalidOperationException)
            {
                // The scanner in use is enabled, and so cannot be swapped
            }

            if (!result.Success)
            {
                result.ErrorMessages.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"The scanner {details.Name} could not be selected" });
            }

            return result;
        }

        private static IScanner InBuiltScanner()
        {
            IScanner scanner = null;
            (ApplicationState.Instance.CurrentActivity as ScanActivity)?.CallScanner(s => scanner = s);
            return scanner;
        }

        private static IScanner BluetoothScanner(ScannerDetails details)
        {
            var bluetoothProvider = ServiceRegistry.RequestService<IBluetoothProvider>();
            var device = new BluetoothDevice(details.Name, details.Id);
            if (bluetoothProvider == null || !bluetoothProvider.SetActiveDevice(device))
            {
                return null;
            }

            if (device.Model == BluetoothModel.RS507)
            {
                return new BluetoothReaderRs507(bluetoothProvider);
            }

            return device.Model == BluetoothModel.SecretCode ? new BluetoothReaderSecretCode(bluetoothProvider) : null;
        }
    }
}
