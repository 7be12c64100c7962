using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.Business.Tasks.Printing;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Framework;
using Xunit;

namespace Smartphone.App.Tests.Printing
{
    /// <summary>The printer the app prints to: the paired device of the configured name, its model, and a Zebra format print's stored template.</summary>
    public class PrinterChoiceTests
    {
        [Fact]
        public void ThePrinterIsThePairedDeviceOfTheConfiguredNameAndItsNameGivesTheModel()
        {
            global::Android.Bluetooth.BluetoothAdapter.AddDevice("Woosim WSP-R240", "00:15:0E:00:00:12", true);
            global::Android.Bluetooth.BluetoothAdapter.AddDevice("Zebra ZQ520", "AC:3F:A4:00:00:11", false);
            var provider = new AndroidBluetoothProvider();

            // only a paired device is chosen, by its name in any case
            Assert.False(provider.SetPairedDevice(new BluetoothDevice("Zebra ZQ520", string.Empty) { Model = BluetoothModel.Zebra }));
            Assert.Null(provider.GetCurrentDevice(DeviceType.Printer));
            Assert.True(provider.SetPairedDevice(new BluetoothDevice("WOOSIM wsp-r240", string.Empty) { Model = BluetoothModel.Woosim }));
            var printer = provider.GetCurrentDevice(DeviceType.Printer);
            Assert.Equal(("00:15:0E:00:00:12", BluetoothModel.WoosimPrinter), (printer.Address, printer.Model));

            // the model comes from keywords of the name, and the model tells a printer from a scanner
            var models = new[] { "Zebra ZQ520", "ZQ320 CPCL", "Brother RJ", "RS507 ring", "RJ-4250WB" }.Select(n => new BluetoothDevice(n, string.Empty));
            Assert.Equal(new[] { (BluetoothModel.ZebraPrinterZPL, DeviceType.Printer), (BluetoothModel.ZebraPrinterCPCL, DeviceType.Printer), (BluetoothModel.BrotherPrinter, DeviceType.Printer),
                (BluetoothModel.RS507Scanner, DeviceType.Scanner), (BluetoothModel.Unknown, DeviceType.Unknown) }, models.Select(d => (d.Model, d.Type)));
        }

        [Fact]
        public async Task AFormatPrintOfATemplateThePrinterDoesNotHoldIsRefused()
        {
            ConnectionBuilder.OutputFolder = Directory.CreateTempSubdirectory("smartphone-zebra-").FullName;
            var notifications = new Notifications();
            ServiceRegistry.RegisterService<INotificationService>(notifications);
            try
            {
                var plugin = new ZebraPrinterPluginV3("AC:3F:A4:00:00:13", PrinterLanguage.Zpl, false);
                Assert.True(await ZebraPrinterPlugin.Init());
                Assert.False(await plugin.PrintFormattedDocument("DELIVERY.ZPL", null, new[] { "Acme" }, false));
                Assert.Equal("Cannot find template DELIVERY.ZPL on a printer.", notifications.Shown.Single().Message);
                Assert.Empty(Directory.GetFiles(ConnectionBuilder.OutputFolder));
            }
            finally
            {
                ServiceRegistry.RemoveService<INotificationService>();
                Directory.Delete(ConnectionBuilder.OutputFolder, true);
            }
        }

        private sealed class Notifications : INotificationService
        {
            public List<DynamicControlMessage> Shown { get; } = new List<DynamicControlMessage>();

            public Task<NotificationResult> ShowMessage(DynamicControlMessage message, NotificationType button = NotificationType.Ok, VectorTitle vectorTitle = null, bool disableBackButton = false) =>
                Task.FromResult(NotificationResult.Ok);

            public Task<NotificationResult> ShowMessage(DynamicControlMessage message, string okButtonText, string cancelButtonText, VectorTitle vectorTitle = null, bool backButtonDisabled = false) =>
                Task.FromResult(NotificationResult.Ok);

            public void ShowNotification(DynamicControlMessage message, string bgColor = null, int? notificationLength = null) => Shown.Add(message);
        }
    }
}
