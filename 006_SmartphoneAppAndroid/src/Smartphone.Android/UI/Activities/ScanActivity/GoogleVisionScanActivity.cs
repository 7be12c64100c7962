/*
 * Runs a full-screen barcode scanner that uses the Google Vision barcode detector and camera
 * source. OnCreate chooses the barcode formats, builds the detector and camera, attaches an
 * optional shared overlay view and registers for surface and detection callbacks. The camera
 * starts when the preview surface is created, and the preview is sized once on its first change.
 * Callers work through static members: they set the barcode types and overlay, and they receive
 * the OnScanCompleted and OnCanceled events. _finishingActivity records a deliberate close, which
 * stops further scan callbacks and decides whether OnPause or SurfaceDestroyed stops the camera.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Android.App;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Smartphone.App.Android.UI.Widget.Scanning;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    [Activity(Label = "GoogleVisionScanActivity")]
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public class GoogleVisionScanActivity : global::Android.App.Activity, ISurfaceHolderCallback, Detector.IProcessor
    {
        /// <summary>
        /// Static list of ScanType names that takes priority over the configured barcode types when
        /// it is non-empty.
        /// </summary>
        public static List<string> CustomBarcodeTypes;
        private BarcodeDetector _detector;
        private static CameraSource _cameraSource;
        private SurfaceView cameraPreview;
        /// <summary>
        /// Maps ScanType names to Vision formats; both I2Of5 and ITF14 map to Itf.
        /// </summary>
        private readonly Dictionary<string, BarcodeFormat> _typeDefaults = new Dictionary<string, BarcodeFormat>
        {
            {nameof(ScanType.EAN13), BarcodeFormat.Ean13},
            {nameof(ScanType.Code128), BarcodeFormat.Code128},
            {nameof(ScanType.Code39), BarcodeFormat.Code39},
            {nameof(ScanType.Code93), BarcodeFormat.Code93},
            {nameof(ScanType.I2Of5), BarcodeFormat.Itf},
            {nameof(ScanType.DataMatrix), BarcodeFormat.DataMatrix},
            {nameof(ScanType.PDF417), BarcodeFormat.Pdf417},
            {nameof(ScanType.QR), BarcodeFormat.QrCode},
            {nameof(ScanType.EAN8), BarcodeFormat.Ean8},
            {nameof(ScanType.UPCE), BarcodeFormat.UpcE},
            {nameof(ScanType.ITF14), BarcodeFormat.Itf},
            {nameof(ScanType.Aztec), BarcodeFormat.Aztec},
        };

        public static View Overlay { get; set; }
        public static CameraSource CameraSource => _cameraSource;

        /// <summary>
        /// Ensures the preview is resized only on the first SurfaceChanged.
        /// </summary>
        private bool _cameraInitialised;
        /// <summary>
        /// Set when the activity is closing on purpose and cleared again in OnResume.
        /// </summary>
        private bool _finishingActivity;

        /// <summary>
        /// Link to camera, used for turning on torch
        /// </summary>
        public static global::Android.Hardware.Camera ScannerCamera { get; set; }

        public static event Action OnCanceled;

        /// <summary>
        /// Called with the raw value and format of a scan; returning false closes the scanner,
        /// returning true keeps it scanning.
        /// </summary>
        public static event Func<string, BarcodeFormat, bool> OnScanCompleted;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            SetContentView(Resource.Layout.ScanActivityGoogleVision);
            cameraPreview = FindViewById<SurfaceView>(Resource.Id.cameraPreview);
            var cfgMgr = ServiceRegistry.RequestService<IConfigurationManager>();
            BarcodeFormat formats;
            // Formats are taken from the custom list first, then from the configuration, and
            // otherwise from a fixed default set.
            if (CustomBarcodeTypes != null && CustomBarcodeTypes.Any())
            {
                formats = ConvertScanTypes(CustomBarcodeTypes);
            }
            else if (cfgMgr.BarcodeTypes != null && cfgMgr.BarcodeTypes.Any())
            {
                formats = ConvertScanTypes(cfgMgr.BarcodeTypes);
            }
            else
            {
                formats = BarcodeFormat.Code128 | BarcodeFormat.Code39 | BarcodeFormat.Code93 | BarcodeFormat.DataMatrix |
                          BarcodeFormat.Ean13 | BarcodeFormat.Itf;
            }
            _detector = new BarcodeDetector.Builder(this)
                .SetBarcodeFormats(formats)
                .Build();
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            _cameraSource = new CameraSource.Builder(this, _detector)
                    .SetAutoFocusEnabled(true)
                    .Build();
            // The shared overlay is removed from any earlier parent first, because an Android view
            // can only have one parent.
            if (Overlay != null)
            {
                ((ViewGroup) Overlay.Parent)?.RemoveView(Overlay);
                var parent = (ViewGroup) FindViewById<FrameLayout>(Resource.Id.mainLayout);
                parent.AddView(Overlay);
                if (Overlay is ICloseable closeable)
                {
                    closeable.OnClose += OnCloseRequested;
                }
            }
            // Registered here so that SurfaceCreated can start the camera once the preview surface
            // exists.
            cameraPreview.Holder.AddCallback(this);
            _detector.SetProcessor(this);
        }

        /// <summary>
        /// Unsubscribes so the shared overlay no longer calls this instance; unlike the back key,
        /// this does not raise OnCanceled.
        /// </summary>
        private void OnCloseRequested(EventArgs eventArgs)
        {
            if (Overlay is ICloseable closeable)
            {
                closeable.OnClose -= OnCloseRequested;
            }
            _finishingActivity = true;
            Finish();
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // The back key raises OnCanceled before finishing, and returning true consumes the
            // key.
            if (keyCode == Keycode.Back)
            {
                OnCanceled?.Invoke();
                _finishingActivity = true;
                Finish();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
            if (_cameraInitialised)
            {
                return;
            }
            CameraSetup(width, height);
            _cameraInitialised = true;
        }

        /// <summary>
        /// Start failures are only logged, so the activity stays open without a preview.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                _cameraSource.Start(cameraPreview.Holder);
            }
            catch (InvalidOperationException ex)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"Unable to start cameraSource due to exception: {ex.Message}");
            }
            catch (Java.Lang.Exception ex)
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogException(ex);
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // When the activity is closing on purpose, OnPause stops the camera instead.
            if (!_finishingActivity)
            {
                _cameraSource.Stop();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // On every pause the camera link is cleared and the overlay's torch state is reset.
            ScannerCamera = null;
            if (Overlay is SaveableOverlayView saveableOverlayView)
            {
                saveableOverlayView.TorchState = false;
            }
            if (_finishingActivity)
            {
                _cameraSource.Stop();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            _finishingActivity = false;
        }

        /// <summary>
        /// Only the last detected item is reported; if no handler is attached, detections are
        /// ignored, and once a close has begun, later detections are dropped.
        /// </summary>
        public void ReceiveDetections(Detector.Detections detections)
        {
            SparseArray barcodes = detections.DetectedItems;
            if (!_finishingActivity && barcodes.Size() > 0 && OnScanCompleted != null)
            {
                var code = (Barcode) barcodes.ValueAt(barcodes.Size() - 1);
                if (!OnScanCompleted(code.RawValue, code.Format))
                {
                    _finishingActivity = true;
                    Finish();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            cameraPreview.Dispose();
        }

        /// <summary>
        /// Required by the detector processor interface; there is nothing to release here.
        /// </summary>
        public void Release() {}

        /// <summary>
        /// Returns the bitwise OR of the mapped flags, so ["QR","EAN13"] gives QrCode | Ean13; a
        /// name that is not in the map yields the enum's zero value and adds no bits.
        /// </summary>
        private BarcodeFormat ConvertScanTypes(List<string> barcodeTypes)
        {
            var firstType = barcodeTypes?.FirstOrDefault();
            var result = _typeDefaults.GetValueOrDefault(firstType);
            // Add the rest of types
            if (barcodeTypes != null)
            {
                foreach (var type in barcodeTypes)
                {
                    result |= _typeDefaults.GetValueOrDefault(type);
                }
            }
            return result;
        }

        /// <summary>
        /// Stretches the preview to a 4:3 shape (3:4 in landscape) that covers the surface, so the
        /// overflow is cropped. For example, in portrait with w=1080 and h=2340, 2340/1080 is
        /// greater than 1.3333, so the width becomes (int)(2340/1.3333+0.5)=1755 and the height
        /// stays 2340; the +0.5 rounds to the nearest pixel.
        /// </summary>
        private void CameraSetup(int w, int h)
        {
            ViewGroup.LayoutParams param = cameraPreview.LayoutParameters;
            double ratio = Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait ? 1.3333f : 0.75f;
            if ((double) h / w > ratio)
            {
                param.Width = (int) (h / ratio + .5);
                param.Height = h;
            }
            else
            {
                param.Height = (int) (w * ratio + .5);
                param.Width = w;
            }
            cameraPreview.RequestLayout();
        }
    }
}
