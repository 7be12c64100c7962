// Stand-in for the ZXing.Net.Mobile scanners (ZXing.Net.Mobile): MobileBarcodeScanner, ZxingActivity, ZXingSurfaceView and the overlay; the host runner shows them a barcode through MobileBarcodeScanner.Input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>The formats looked for; none listed means all.</summary>
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        internal bool Reads(BarcodeFormat format) => PossibleFormats == null || PossibleFormats.Count == 0 || PossibleFormats.Contains(format);
    }

    public class MobileBarcodeScanner
    {
        public MobileBarcodeScanner()
        {
        }

        private static Android.App.Application _application;

        public bool UseCustomOverlay { get; set; }

        public View CustomOverlay { get; set; }

        public bool IsTorchOn => ZxingActivity.TorchOn;

        public static void Initialize(Android.App.Application app) => _application = app;

        public static void Uninitialize(Android.App.Application app) => _application = null;

        /// <summary>Host input: the person holds a barcode to the camera (text null: backs out of the scanner). It goes to the scanner activity's handlers and to every scanning surface view that reads the format; false when nothing was scanning.</summary>
        public static bool Input(string text, BarcodeFormat format)
        {
            if (text == null)
            {
                return ZxingActivity.RequestCancel();
            }

            var result = new Result(text, System.Text.Encoding.UTF8.GetBytes(text), null, format);
            var taken = ZxingActivity.Scanned(result);
            foreach (var view in ZXingSurfaceView.Scanning(format))
            {
                view.Deliver(result);
                taken = true;
            }

            return taken;
        }

        /// <summary>Scans one barcode in the scanner activity; null when the person backs out.</summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var completion = new TaskCompletionSource<Result>();
            Action canceled = null;
            Action<Result> scanned = null;
            void Unhook()
            {
                ZxingActivity.CanceledHandler -= canceled;
                ZxingActivity.ScanCompletedHandler -= scanned;
            }

            canceled = () =>
            {
                Unhook();
                completion.TrySetResult(null);
            };
            scanned = result =>
            {
                Unhook();
                completion.TrySetResult(result);
            };

            ZxingActivity.UseCustomOverlayView = UseCustomOverlay;
            ZxingActivity.CustomOverlayView = CustomOverlay;
            ZxingActivity.ScanningOptions = options ?? new MobileBarcodeScanningOptions();
            ZxingActivity.ScanContinuously = false;
            ZxingActivity.CanceledHandler += canceled;
            ZxingActivity.ScanCompletedHandler += scanned;
            return completion.Task;
        }

        public void ToggleTorch() => ZxingActivity.RequestTorch(!ZxingActivity.TorchOn);
    }

    /// <summary>The full-screen scanner: its settings and handlers are static, as the app sets them before starting it.</summary>
    public class ZxingActivity : Android.App.Activity
    {
        public ZxingActivity()
        {
        }

        protected ZxingActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static event Action CanceledHandler;

        public static event Action<Result> ScanCompletedHandler;

        public static View CustomOverlayView { get; set; }

        public static bool UseCustomOverlayView { get; set; }

        public static MobileBarcodeScanningOptions ScanningOptions { get; set; } = new MobileBarcodeScanningOptions();

        public static bool ScanContinuously { get; set; }

        public static bool TorchOn { get; private set; }

        public static bool RequestCancel()
        {
            var handler = CanceledHandler;
            handler?.Invoke();
            return handler != null;
        }

        public static void RequestTorch(bool torchOn) => TorchOn = torchOn;

        internal static bool Scanned(Result result)
        {
            var handler = ScanCompletedHandler;
            if (handler == null || !ScanningOptions.Reads(result.BarcodeFormat))
            {
                return false;
            }

            handler(result);
            return true;
        }
    }

    public class ZXingSurfaceView : SurfaceView
    {
        private static readonly List<WeakReference<ZXingSurfaceView>> Views = new List<WeakReference<ZXingSurfaceView>>();

        private MobileBarcodeScanningOptions _options;
        private Action<Result> _callback;
        private bool _paused;

        public ZXingSurfaceView(Context context, MobileBarcodeScanningOptions options) : base(context)
        {
            _options = options ?? new MobileBarcodeScanningOptions();
        }

        protected ZXingSurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool IsTorchOn { get; private set; }

        public bool IsAnalyzing => _callback != null && !_paused;

        public void StartScanning(Action<Result> scanResultCallback, MobileBarcodeScanningOptions options = null)
        {
            _callback = scanResultCallback;
            _options = options ?? _options;
            _paused = false;
            lock (Views)
            {
                Views.RemoveAll(w => !w.TryGetTarget(out var v) || v == this);
                Views.Add(new WeakReference<ZXingSurfaceView>(this));
            }
        }

        public void PauseAnalysis() => _paused = true;

        public void ResumeAnalysis() => _paused = false;

        public void Torch(bool on) => IsTorchOn = on;

        internal static IEnumerable<ZXingSurfaceView> Scanning(BarcodeFormat format)
        {
            lock (Views)
            {
                return Views.Select(w => w.TryGetTarget(out var v) ? v : null)
                    .Where(v => v != null && v.IsAnalyzing && v._options.Reads(format))
                    .ToList();
            }
        }

        internal void Deliver(Result result) => _callback?.Invoke(result);
    }

    public class ZxingOverlayView : View
    {
        public ZxingOverlayView(Context context) : base(context)
        {
        }

        protected ZxingOverlayView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
