using System;
using System.Collections.Generic;
using System.Linq;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Common;
using Evsanix.DataCapture.Core.Data;
using Evsanix.DataCapture.Core.Source;
using EvsanixSdk.Java;
using Java.Interop.StandIn;
using Xunit;
using JavaBarcode = com.evsanix.datacapture.barcode.data.Barcode;
using JavaCapture = com.evsanix.datacapture.barcode.capture.BarcodeCapture;
using JavaSymbology = com.evsanix.datacapture.barcode.data.Symbology;

namespace Bindings.Tests
{
    /// <summary>The app's camera scan (EvsanixCameraScannerActivity's calls), through the generated Evsanix bindings.</summary>
    public class EvsanixScanTests
    {
        sealed class Listener : Java.Lang.Object, IBarcodeCaptureListener, IDataCaptureContextListener
        {
            public readonly List<ContextStatus> Statuses = new List<ContextStatus>();
            public readonly List<string> Scanned = new List<string>();

            public void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData data) =>
                Scanned.AddRange(session.NewlyRecognizedBarcodes.Select(b => b.Data));

            public void OnStatusChanged(DataCaptureContext dataCaptureContext, ContextStatus status) => Statuses.Add(status);

            public void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData data) { }
            public void OnObservationStarted(BarcodeCapture barcodeCapture) { }
            public void OnObservationStopped(BarcodeCapture barcodeCapture) { }
            public void OnFrameSourceChanged(DataCaptureContext dataCaptureContext, IFrameSource frameSource) { }
            public void OnModeAdded(DataCaptureContext dataCaptureContext, IDataCaptureMode mode) { }
            public void OnModeRemoved(DataCaptureContext dataCaptureContext, IDataCaptureMode mode) { }
            public void OnObservationStarted(DataCaptureContext dataCaptureContext) { }
            public void OnObservationStopped(DataCaptureContext dataCaptureContext) { }
        }

        readonly Listener listener = new Listener();
        readonly DataCaptureContext context = DataCaptureContext.Builder("AnyKey-0000-1111").DeviceName("test-device").Build();
        readonly Camera camera = Camera.GetDefaultCamera(BarcodeCapture.RecommendedCameraSettings);

        BarcodeCapture StartCapture()
        {
            context.AddListener(listener);
            context.SetFrameSourceAsync(camera).Wait();
            var settings = BarcodeCaptureSettings.Create();
            settings.EnableSymbology(Symbology.Code128, true);
            settings.CodeDuplicateFilter = TimeSpan.FromHours(1);
            settings.GetSymbologySettings(Symbology.Code128).ActiveSymbolCounts = Enumerable.Range(4, 36).Select(i => (short)i).ToArray();
            var capture = BarcodeCapture.Create(context, settings);
            capture.AddListener(listener);
            capture.Enabled = true;
            camera.SwitchToDesiredState(FrameSourceState.On);
            return capture;
        }

        [Fact]
        public void AnyLicenseKeyGivesAnInvalidStatusAndNoBarcodes()
        {
            StartCapture();
            EvsanixCamera.Present("CODE128", "PKG-000999");

            var status = Assert.Single(listener.Statuses);
            Assert.False(status.Valid);
            Assert.NotEmpty(status.Message);
            Assert.Empty(listener.Scanned);
        }

        [Fact]
        public void PastTheLicenseCheckOnlyEnabledSymbologiesOfActiveLengthsAreReportedOnce()
        {
            var capture = (JavaCapture)JavaVM.FromHandle(StartCapture().Handle);
            var now = DateTime.UtcNow;

            Assert.True(capture.recognize(new JavaBarcode(JavaSymbology.CODE128, "PKG-000123"), now));
            Assert.False(capture.recognize(new JavaBarcode(JavaSymbology.QR, "PKG-000124"), now));
            Assert.False(capture.recognize(new JavaBarcode(JavaSymbology.CODE128, "AB"), now));
            Assert.False(capture.recognize(new JavaBarcode(JavaSymbology.CODE128, "PKG-000123"), now.AddMinutes(5)));

            Assert.Equal(new[] { "PKG-000123" }, listener.Scanned);
        }
    }
}
