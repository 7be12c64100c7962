// Stand-in for the ZXing.Net.Mobile scanners (ZXing.Net.Mobile): MobileBarcodeScanner, the scanner screen ZxingActivity, ZXingSurfaceView and the overlay; the host runner shows the camera views on screen a barcode through MobileBarcodeScanner.Input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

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

        /// <summary>Host input: the person holds a barcode to the camera. Every scanning surface view on screen that reads the format (the scanner screen's, or one in a page) takes it; false when none did.</summary>
        public static bool Input(string text, BarcodeFormat format)
        {
            var result = new Result(text, System.Text.Encoding.UTF8.GetBytes(text), null, format);
            var views = ZXingSurfaceView.Scanning(format);
            foreach (var view in views)
            {
                view.Deliver(result);
            }

            return views.Count > 0;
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
            _application.StartActivity(new Intent(_application, typeof(ZxingActivity)).AddFlags(ActivityFlags.NewTask));
            return completion.Task;
        }

        public void ToggleTorch() => ZxingActivity.RequestTorch(!ZxingActivity.TorchOn);
    }

    /// <summary>
    /// The full-screen scanner: its settings and handlers are static, as the app sets them before starting it. It shows its
    /// camera view under the custom overlay, hands each barcode read to ScanCompletedHandler (and closes after the first one
    /// unless it scans continuously), and closes on a cancel request or the back key, telling CanceledHandler.
    /// </summary>
    public class ZxingActivity : Android.App.Activity
    {
        private static ZxingActivity _open;

        private ZXingSurfaceView _camera;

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

        /// <summary>Closes the scanner on screen, as if the person backed out; false when none is open.</summary>
        public static bool RequestCancel()
        {
            var open = _open;
            if (open == null)
            {
                return false;
            }

            open.RunOnUiThread(open.Cancel);
            return true;
        }

        public static void RequestTorch(bool torchOn) => TorchOn = torchOn;

        protected internal override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _open = this;
            _camera = new ZXingSurfaceView(this, ScanningOptions);
            var layout = new FrameLayout(this);
            layout.AddView(_camera);
            if (UseCustomOverlayView && CustomOverlayView != null)
            {
                (CustomOverlayView.Parent as ViewGroup)?.RemoveView(CustomOverlayView);
                layout.AddView(CustomOverlayView);
            }

            SetContentView(layout);
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            _camera.StartScanning(Scanned, ScanningOptions);
        }

        protected internal override void OnPause()
        {
            _camera.PauseAnalysis();
            base.OnPause();
        }

        public override void OnBackPressed() => Cancel();

        private void Scanned(Result result)
        {
            if (!ScanContinuously)
            {
                Close();
            }

            ScanCompletedHandler?.Invoke(result);
        }

        private void Cancel()
        {
            if (_open == this)
            {
                Close();
                CanceledHandler?.Invoke();
            }
        }

        private void Close()
        {
            _open = null;
            _camera.PauseAnalysis();
            Finish();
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

        internal static List<ZXingSurfaceView> Scanning(BarcodeFormat format)
        {
            lock (Views)
            {
                return Views.Select(w => w.TryGetTarget(out var v) ? v : null)
                    .Where(v => v != null && v.IsAnalyzing && v.IsAttachedToWindow && v.IsShown && v._options.Reads(format))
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
