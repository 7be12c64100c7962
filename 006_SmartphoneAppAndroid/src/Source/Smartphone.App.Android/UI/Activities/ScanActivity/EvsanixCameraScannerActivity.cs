/*
 * Full-screen portrait activity that scans barcodes with the camera and returns them to its
 * caller. OnCreate reads intent extras for the licence, symbologies, duplicate handling,
 * vibration, viewfinder style and a maximum count, then builds the capture context, camera,
 * settings, capture mode and overlay views. Each recognised barcode is passed through the static
 * Manipulators and Validator; accepted values are stored in a list guarded by its own lock. The
 * list goes back in the result intent when the save button is pressed, the maximum is reached, or
 * Back is pressed. OnResume and OnPause switch capture and camera on and off, and an invalid
 * context status marks the scanner type invalid and closes the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.UI.Widget.Scanning;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Barcode.UI.Overlay;
using Evsanix.DataCapture.Core.Capture;
using Evsanix.DataCapture.Core.Common;
using Evsanix.DataCapture.Core.Common.Async;
using Evsanix.DataCapture.Core.Common.Feedback;
using Evsanix.DataCapture.Core.Data;
using Evsanix.DataCapture.Core.UI;
using Evsanix.DataCapture.Core.UI.Control;
using Evsanix.DataCapture.Core.UI.Viewfinder;
using Evsanix.DataCapture.Core.Source;
using Camera = Evsanix.DataCapture.Core.Source.Camera;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    [Activity(ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class EvsanixCameraScannerActivity : Activity, IBarcodeCaptureListener, IDialogInterfaceOnCancelListener, IDataCaptureContextListener
    {
        #region Constants
        /// <summary>
        /// Bounds for the Code128 symbol counts built in OnCreate; the upper bound is exclusive
        /// there, so accepted counts run from 4 to 39.
        /// </summary>
        private const int CODE_128_MIN_LENGTH = 4;
        private const int CODE_128_MAX_LENGTH = 40;
        private const int DUPLICATE_FILTER_MS = -1;
        public const int REQUEST_CODE = 5279;
        /// <summary>
        /// Intent extra keys read in OnCreate; BARCODES_KEY is also the key of the string list put
        /// on the result intent.
        /// </summary>
        public const string BARCODE_TYPES = "BARCODE_TYPES";
        public const string MAX_BARCODES_KEY = "MAX_BARCODES";
        public const string BARCODES_KEY = "BARCODES";
        public const string LASER_MODE_ENABLED_KEY = "LASER_MODE_ENABLED";
        public const string VIBRATE_ENABLED_KEY = "VIBRATE_ENABLED";
        public const string LICENSE_KEY = "LICENSE";
        public const string CAPTURE_DUPLICATE = "CAPTURE_DUPLICATE";
        #endregion Constants

        #region Private Fields
        /// <summary>
        /// Reset to false in OnCreate and set true when the context reports an invalid status.
        /// </summary>
        private bool _evsanixInvalid;
        /// <summary>
        /// From MAX_BARCODES; 0 or below means no limit, and 1 also keeps the count overlay out of
        /// the view.
        /// </summary>
        private int _maxBarcodes;
        private DataCaptureContext _dataCaptureContext = null;
        private DataCaptureView _captureView;
        private BarcodeCapture _capture;
        private Camera _camera;
        private BarcodeCaptureOverlay _overlay;
        private SaveableEvsanixOverlayView _overlayView;
        private BarcodeCaptureSettings _settings;
        /// <summary>
        /// Used when neither the intent nor the configuration yields any name found in
        /// _barcodeFormatMap.
        /// </summary>
        private readonly List<Symbology> _defaultBarcodeFormats = new List<Symbology>() {
            Symbology.Code39,
            Symbology.Code128,
            Symbology.Code93,
            Symbology.InterleavedTwoOfFive,
            Symbology.DataMatrix };

        /// <summary>
        /// Keys use the dictionary's default case-sensitive comparer, so names must match exactly;
        /// both I2Of5 and ITF14 map to InterleavedTwoOfFive.
        /// </summary>
        private readonly Dictionary<string, Symbology> _barcodeFormatMap = new Dictionary<string, Symbology>()
        {
            {"EAN13", Symbology.Ean13Upca },
            {"Code128", Symbology.Code128 },
            {"Code39", Symbology.Code39 },
            {"Code93", Symbology.Code93 },
            {"I2Of5", Symbology.InterleavedTwoOfFive },
            {"DataMatrix", Symbology.DataMatrix },
            {"PDF417", Symbology.Pdf417 },
            {"QR", Symbology.Qr },
            {"EAN8", Symbology.Ean8 },
            {"Aztec", Symbology.Aztec },
            {"UPCE", Symbology.Upce },
            {"ITF14", Symbology.InterleavedTwoOfFive }
        };

        /// <summary>
        /// Filled in OnBarcodeScanned and copied into the result in ReturnBarcodes; both lock on
        /// the list itself.
        /// </summary>
        private readonly List<String> _scannedBarcodes;

        #endregion Private Fields

        #region Public Parameters
        /// <summary>
        /// Static and shared by all instances, so it is set before the activity starts; when null
        /// every non-empty barcode is accepted.
        /// </summary>
        public static IValidator Validator { get; set; }
        /// <summary>
        /// Passed with each raw barcode to BarcodeHelpers.Manipulate before validation.
        /// </summary>
        public static List<IDynamicFormActionHandler> Manipulators { get; set; }
        #endregion Public Parameters

        #region Public Constructors
        public EvsanixCameraScannerActivity()
        {
            _scannedBarcodes = new List<string>();
        }

        #endregion Public Constructors

        #region Public Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

            // Cleared on each creation because the flag lives on the instance and is set only by
            // OnStatusChanged.
            _evsanixInvalid = false;

            var license = Intent.GetStringExtra(LICENSE_KEY);

            var deviceInfoService = ServiceRegistry.RequestService<IDeviceInfoService>();

            // The licence from the intent builds the context, and the device serial number is
            // passed as its device name.
            _dataCaptureContext = DataCaptureContext.Builder(license)
                    .DeviceName(deviceInfoService.SerialNumber)
                    .Build();


            // Add a listener to monitor the state of the context.
            _dataCaptureContext.AddListener(this);
            // Use the world-facing (back) camera and set it as the frame source of the context. The camera is off by
            // default and must be turned on to start streaming frames to the data capture context for recognition.
            _camera = Camera.GetDefaultCamera(BarcodeCapture.RecommendedCameraSettings);                    
            // With no default camera there is no frame source, which is why the lifecycle methods
            // use _camera with a null check.
            if (_camera != null) 
                _dataCaptureContext.SetFrameSourceAsync(_camera);

            // The barcode capturing process is configured through barcode capture settings
            // which are then applied to the barcode capture instance that manages barcode recognition.

            IList<string> symbologies = Intent.GetStringArrayListExtra(BARCODE_TYPES);

            _settings = BarcodeCaptureSettings.Create();

            // A null extra lets GetBarcodeTypes fall back to the configured types and then to the
            // defaults.
            foreach (Symbology symbology in GetBarcodeTypes(symbologies?.ToList()))
                _settings.EnableSymbology(symbology, true);

            var captureDuplicate = Intent.GetBooleanExtra(CAPTURE_DUPLICATE, false);

            // With CAPTURE_DUPLICATE set, the same code can be reported again after one second;
            // otherwise a repeat is filtered for an hour.
            _settings.CodeDuplicateFilter = captureDuplicate ? TimeSpan.FromSeconds(1) : TimeSpan.FromHours(1);

            // Enumerable.Range(4, 40 - 4) yields 36 values, 4 through 39, cast to short for the
            // Code128 symbol counts.
            short[] requestedLengths = Enumerable.Range(CODE_128_MIN_LENGTH, CODE_128_MAX_LENGTH - CODE_128_MIN_LENGTH).Select(i => (short)i).ToArray();
            _settings.GetSymbologySettings(Symbology.Code128).ActiveSymbolCounts = requestedLengths;
            
            // Create new barcode capture mode with the settings from above.
            _capture = BarcodeCapture.Create(_dataCaptureContext, _settings);

            // Register self as a listener to get informed whenever a new barcode got recognized.
            var vibrateEnabled = Intent.GetBooleanExtra(VIBRATE_ENABLED_KEY, false);

            // Success feedback is either the default vibration or nothing; sounds are played by
            // OnBarcodeScanned instead.
            _capture.Feedback.Success = vibrateEnabled
                    ? new Feedback(Vibration.DefaultVibration, null)
                    : new Feedback(null, null);
            _capture.AddListener(this);

            _captureView = DataCaptureView.Create(this, _dataCaptureContext);
            _captureView.AddControl(new TorchSwitchControl(ApplicationContext));
            _overlay = BarcodeCaptureOverlay.Create(_capture, _captureView);
            // LASER_MODE_ENABLED picks a laser-line viewfinder; otherwise, including when the
            // extra is missing, a rectangular one is used.
            if (Intent.GetBooleanExtra(LASER_MODE_ENABLED_KEY, false))
            {
                _overlay.Viewfinder = LaserlineViewfinder.Create();
            }
            else
            {
                _overlay.Viewfinder = RectangularViewfinder.Create();
            }
            // The bottom label starts with a count of 0 and is updated after each accepted
            // barcode.
            _overlayView = new SaveableEvsanixOverlayView(this)
            {
                BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), 0)
            };
            // Saving returns the collected barcodes with the non-cancelled result code.
            _overlayView.SaveButttonClicked += (a, s) => ReturnBarcodes(false);
            _maxBarcodes = Intent.GetIntExtra(MAX_BARCODES_KEY, 0);
            // With a limit of 1 the first accepted barcode returns at once, so the count overlay
            // is not added.
            if(_maxBarcodes != 1)
                _captureView.AddView(_overlayView);
            SetContentView(_captureView);
        }

        public void OnCancel(IDialogInterface dialog) { }

        /// <summary>
        /// Enables recognition and asks the camera to turn on on every resume, matching the
        /// shutdown in OnPause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _capture.Enabled = true;
            _camera?.SwitchToDesiredState(FrameSourceState.On);
        }

        protected override void OnPause()
        {
            _capture.Enabled = false;
            // The camera is turned off asynchronously, and a full garbage collection is forced
            // before the base pause runs.
            _camera?.SwitchToDesiredStateAsync(FrameSourceState.Off);
            System.GC.Collect();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            if (_overlayView != null)
            {
                _overlayView.SaveBounds = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Sets the result and tears down the capture context before Finish, so any later callback
        /// finds the context already disposed.
        /// </summary>
        private void ReturnBarcodes(bool cancelled)
        {
            var returnIntent = new Intent();

            // The list is copied into the intent under its lock so a concurrent scan cannot change
            // it mid-copy.
            lock (_scannedBarcodes)
                returnIntent.PutStringArrayListExtra(BARCODES_KEY, _scannedBarcodes);

            // Cancelled runs report Result.Canceled, others Result.FirstUser; both carry the
            // barcodes collected so far.
            SetResult(cancelled ? Result.Canceled : Result.FirstUser, returnIntent);
            CleanUpEvsanix();
            Finish();
        }

        /// <summary>
        /// Back still returns the collected barcodes, under the cancelled result code.
        /// </summary>
        public override void OnBackPressed()
        {
            ReturnBarcodes(true);
            base.OnBackPressed();
        }

        /// <summary>
        /// Maps names to symbologies and drops unknown ones; for example ["QR", "Foo"] gives [Qr],
        /// while ["Foo"] or an empty list gives the defaults.
        /// </summary>
        private List<Symbology> GetBarcodeTypes(List<string> customBarcodeTypes)
        {
            // Only a null list (no extra) falls back to configuration; an empty extra list goes
            // straight to the defaults.
            if (customBarcodeTypes is null)
                customBarcodeTypes = ServiceRegistry.RequestService<IConfigurationManager>()?.BarcodeTypes;

            if (customBarcodeTypes?.Any() is true)
            {
                List<Symbology> barcodeFormats = new List<Symbology>();
                foreach (String barcodeType in customBarcodeTypes)
                    if (_barcodeFormatMap.ContainsKey(barcodeType))
                        barcodeFormats.Add(_barcodeFormatMap[barcodeType]);
                if (barcodeFormats.Any())
                    return barcodeFormats;
            }
            return _defaultBarcodeFormats;
        }

        public void Close()
        {
            CleanUpEvsanix();
            Finish();
        }

        /// <summary>
        /// A second call skips the context block because the field is nulled, but still disables
        /// capture and requests the camera off.
        /// </summary>
        private void CleanUpEvsanix()
        {
            _capture.Enabled = false;
            _camera?.SwitchToDesiredStateAsync(FrameSourceState.Off);
            if (_dataCaptureContext != null)
            {
                _dataCaptureContext.RemoveListener(this);
                _dataCaptureContext.Dispose();
                _dataCaptureContext = null;
            }
        }
        #endregion Public Methods

        #region IDataCaptureContextListener

        public void OnFrameSourceChanged(DataCaptureContext dataCaptureContext, IFrameSource frameSource) { }

        public void OnModeAdded(DataCaptureContext dataCaptureContext, IDataCaptureMode mode) { }

        public void OnModeRemoved(DataCaptureContext dataCaptureContext, IDataCaptureMode mode) { }

        public void OnObservationStarted(DataCaptureContext dataCaptureContext) { }

        public void OnObservationStopped(DataCaptureContext dataCaptureContext) { }

        /// <summary>
        /// An invalid status invalidates the Evsanix scanner type with IScannerLogic, logs the
        /// status code and message as Fatal, then closes.
        /// </summary>
        public void OnStatusChanged(DataCaptureContext dataCaptureContext, ContextStatus status)
        {
            if (!status.Valid)
            {
                var scannerLogic = ServiceRegistry.RequestService<IScannerLogic>();
                _evsanixInvalid = true;
                scannerLogic.InvalidateScannerType(ScannerType.Evsanix);
                ServiceRegistry.RequestService<ILoggingHandler>()?
                    .LogMessage(LoggingLevel.Fatal, string.Format("Evsanix failed to launch correctly {0} {1}", status.Code, status.Message));
                Close();

            }
        }
        #endregion

        #region IBarcodeCaptureListener

        /// <summary>
        /// Handles each newly recognised barcode in turn: manipulate it, validate it, store it if
        /// accepted, then update the overlay and play feedback.
        /// </summary>
        public void OnBarcodeScanned(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData data)
        {
            var soundManager = ServiceRegistry.RequestService<ISoundManager>();

            foreach(var recognisedBarcode in session.NewlyRecognizedBarcodes)
            {
                // Blocks on the manipulation task's Result, so manipulation finishes inside this
                // callback.
                string barcode = BarcodeHelpers.Manipulate(recognisedBarcode.Data, Manipulators).Result;
                bool isValid = Validator is null || Validator.Evaluate(barcode);
                // The non-short-circuit & evaluates both operands; an empty value is never stored,
                // even when the validator accepts it.
                if (!string.IsNullOrEmpty(barcode) & isValid)
                {
                    lock (_scannedBarcodes)
                    {
                        _scannedBarcodes.Add(barcode);
                        // With a limit of 3, the third stored barcode returns immediately and any
                        // remaining barcodes in this session are not processed.
                        if (_maxBarcodes > 0 && _scannedBarcodes.Count >= _maxBarcodes)
                        {
                            ReturnBarcodes(false);
                            return;
                        }
                        _overlayView.BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), _scannedBarcodes.Count);
                    }
                }

                // The top label shows every processed value, stored or not, in green when valid
                // and red when not.
                _overlayView.TopTextColor = isValid ? Color.Green : Color.Red;
                _overlayView.TopText = barcode;
                if (soundManager != null)
                    soundManager.PlaySound(isValid ? SoundType.AXResBarcodeSuccess : SoundType.AXResBarcodeFailure);
                var deviceConfigurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
                // The double haptic runs only for invalid barcodes and only when the configuration
                // enables error vibration.
                if (!isValid && deviceConfigurationManager.VibrateBarcodeError)
                {
                    ServiceRegistry.RequestService<IHapticProvider>()?
                        .PlayDoubleHaptic(Core.Framework.HapticFeedbackStyle.Light);
                }
            }
        }

        public void OnObservationStarted(BarcodeCapture barcodeCapture) { }

        public void OnObservationStopped(BarcodeCapture barcodeCapture) { }

        public void OnSessionUpdated(BarcodeCapture barcodeCapture, BarcodeCaptureSession session, IFrameData data) { }

        #endregion
    }
}
