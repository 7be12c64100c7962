// Stand-in for the Java classes of com.evsanix.datacapture.barcode (Evsanix Data Capture SDK): barcode capture, its settings, session and overlay.
using System;
using System.Collections.Generic;
using System.Linq;
using com.evsanix.datacapture.barcode.data;
using com.evsanix.datacapture.barcode.feedback;
using com.evsanix.datacapture.core.capture;
using com.evsanix.datacapture.core.@internal.sdk.time;
using com.evsanix.datacapture.core.source;
using Java.Interop.StandIn;

namespace com.evsanix.datacapture.barcode.data
{
    public enum Symbology
    {
        AZTEC,
        CODE128,
        CODE39,
        CODE93,
        DATA_MATRIX,
        EAN13_UPCA,
        EAN8,
        INTERLEAVED_TWO_OF_FIVE,
        PDF417,
        QR,
        UPCE,
    }

    public sealed class Barcode
    {
        readonly Symbology symbology;
        readonly string data;

        internal Barcode(Symbology symbology, string data)
        {
            this.symbology = symbology;
            this.data = data;
        }

        public Symbology getSymbology() => symbology;

        public string getData() => data;
    }
}

namespace com.evsanix.datacapture.barcode.feedback
{
    public sealed class BarcodeCaptureFeedback
    {
        core.common.feedback.Feedback success = new core.common.feedback.Feedback(core.common.feedback.Vibration.getDefaultVibration(), null);

        public core.common.feedback.Feedback getSuccess() => success;

        public void setSuccess(core.common.feedback.Feedback value) => success = value;
    }
}

namespace com.evsanix.datacapture.barcode.capture
{
    public sealed class SymbologySettings
    {
        readonly HashSet<short> activeSymbolCounts = new HashSet<short>();

        /// <summary>The symbol counts (lengths) to read; empty reads every length.</summary>
        public void setActiveSymbolCounts(ICollection<object> counts)
        {
            activeSymbolCounts.Clear();
            activeSymbolCounts.UnionWith(counts.Select(c => ((Java.Lang.Number)c).ShortValue()));
        }

        public ICollection<object> getActiveSymbolCounts() => activeSymbolCounts.Select(c => (object)new Java.Lang.Short(c)).ToList();

        internal bool accepts(string data) => activeSymbolCounts.Count == 0 || activeSymbolCounts.Contains((short)data.Length);
    }

    public sealed class BarcodeCaptureSettings
    {
        readonly HashSet<Symbology> enabled = new HashSet<Symbology>();
        readonly Dictionary<Symbology, SymbologySettings> symbologySettings = new Dictionary<Symbology, SymbologySettings>();
        TimeInterval codeDuplicateFilter = TimeInterval.seconds(0);

        public void enableSymbology(Symbology symbology, bool enable)
        {
            if (enable)
                enabled.Add(symbology);
            else
                enabled.Remove(symbology);
        }

        internal bool isEnabled(Symbology symbology) => enabled.Contains(symbology);

        public SymbologySettings getSymbologySettings(Symbology symbology)
        {
            if (!symbologySettings.TryGetValue(symbology, out var settings))
                symbologySettings[symbology] = settings = new SymbologySettings();
            return settings;
        }

        public TimeInterval getCodeDuplicateFilter() => codeDuplicateFilter;

        public void setCodeDuplicateFilter(TimeInterval value) => codeDuplicateFilter = value;
    }

    public sealed class BarcodeCaptureSession
    {
        readonly List<object> newlyRecognized;

        internal BarcodeCaptureSession(Barcode barcode)
        {
            newlyRecognized = new List<object> { barcode };
        }

        public List<object> getNewlyRecognizedBarcodes() => newlyRecognized;

        public List<object> getNewlyLocalizedBarcodes() => new List<object>();
    }

    public sealed class BarcodeCapture : DataCaptureMode
    {
        const string Scanned = "(Lcom/evsanix/datacapture/barcode/capture/BarcodeCapture;Lcom/evsanix/datacapture/barcode/capture/BarcodeCaptureSession;Lcom/evsanix/datacapture/core/data/FrameData;)V";

        readonly DataCaptureContext context;
        readonly BarcodeCaptureSettings settings;
        readonly List<object> listeners = new List<object>();
        readonly Dictionary<(Symbology, string), DateTime> lastScanned = new Dictionary<(Symbology, string), DateTime>();
        BarcodeCaptureFeedback feedback = new BarcodeCaptureFeedback();
        bool enabled = true;

        BarcodeCapture(DataCaptureContext context, BarcodeCaptureSettings settings)
        {
            this.context = context;
            this.settings = settings;
        }

        public static BarcodeCapture forDataCaptureContext(DataCaptureContext context, BarcodeCaptureSettings settings)
        {
            var capture = new BarcodeCapture(context, settings);
            context?.addMode(capture);
            return capture;
        }

        public static CameraSettings createRecommendedCameraSettings() => new CameraSettings();

        public DataCaptureContext getDataCaptureContext() => context;

        public bool isEnabled() => enabled;

        public void setEnabled(bool value) => enabled = value;

        public BarcodeCaptureFeedback getFeedback() => feedback;

        public void setFeedback(BarcodeCaptureFeedback value) => feedback = value;

        public void addListener(object listener) => listeners.Add(listener);

        public void removeListener(object listener) => listeners.Remove(listener);

        /// <summary>A barcode the camera sees: read only while capture is enabled and the context's licence is valid.</summary>
        internal void process(Barcode barcode)
        {
            if (enabled && context.licensed)
                recognize(barcode, DateTime.UtcNow);
        }

        /// <summary>
        /// Recognition past the licence check: the symbology must be enabled, the length among the active symbol
        /// counts, and the same code not reported within the duplicate filter; then the listeners hear of it.
        /// </summary>
        internal bool recognize(Barcode barcode, DateTime now)
        {
            var symbology = barcode.getSymbology();
            if (!settings.isEnabled(symbology) || !settings.getSymbologySettings(symbology).accepts(barcode.getData()))
                return false;
            var key = (symbology, barcode.getData());
            if (lastScanned.TryGetValue(key, out var last) && (now - last).TotalSeconds < settings.getCodeDuplicateFilter().asSeconds())
                return false;
            lastScanned[key] = now;
            var session = new BarcodeCaptureSession(barcode);
            foreach (var listener in listeners.ToArray())
                JavaVM.Call(listener, "onBarcodeScanned", Scanned, this, session, null);
            return true;
        }
    }
}

namespace com.evsanix.datacapture.barcode.ui.overlay
{
    public sealed class BarcodeCaptureOverlay
    {
        core.ui.viewfinder.Viewfinder viewfinder;

        public static BarcodeCaptureOverlay newInstance(capture.BarcodeCapture barcodeCapture, core.ui.DataCaptureView view) => new BarcodeCaptureOverlay();

        public core.ui.viewfinder.Viewfinder getViewfinder() => viewfinder;

        public void setViewfinder(core.ui.viewfinder.Viewfinder value) => viewfinder = value;
    }
}
