/*
 * Drives camera scanning through GoogleVisionScanActivity in two modes. ScanBarcodes runs a
 * continuous scanner with an overlay and validates, de-duplicates and collects codes. Its task
 * completes on the batch limit, on the save button, or on a cancel followed by a keep-or-discard
 * prompt. ScanBarcode and ScanQRCode set static state on the activity, start it, and call Scan to
 * subscribe to its static completion and cancel events. Those events complete
 * _recordTaskCompletionSource, and the continuation waits on ApplicationState's VisibleWaitEvent
 * before returning. Torch toggling reaches the underlying camera by reflection on the camera
 * source.
 */
using Android.App;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Runtime;
using Android.Widget;
using Smartphone.App.Android.Device.Scanning;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Activities.ScanActivity;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CameraSource = Android.Gms.Vision.CameraSource;
using BarcodeFormat = Android.Gms.Vision.Barcodes.BarcodeFormat;
using DiagnosticsHandlers = Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.App.Android.UI.Widget.Scanning;
using Android.Content;
using Java.Lang.Reflect;
using Smartphone.Core.Business.DynamicForms;
using static Android.Views.View;
using Android.Graphics;

namespace Smartphone.App.Android.Business.Tasks.Scanning
{
    public class GoogleBarcodeScanner : ICameraScanner
    {
        #region Fields

        private Activity _activity;
        private List<IDynamicFormActionHandler> _manipulators;
        private IValidator _validator;
        private ISoundManager _soundManager;
        private ILoggingHandler _logger;
        /// <summary>
        /// When true, a repeat of the last accepted code first pauses capture and arms
        /// _allowDuplicate, so that the next read of it is accepted.
        /// </summary>
        private bool _captureDuplicates;
        private bool _allowDuplicate;
        /// <summary>
        /// In continuous mode this is the last accepted code; in single-scan mode it is the last
        /// rejected code.
        /// </summary>
        private string _lastBarcode;
        /// <summary>
        /// Last code that failed validation in continuous mode; it is cleared when a code is
        /// accepted.
        /// </summary>
        private string _lastInvalidBarcode;
        /// <summary>
        /// Completed by the single-scan event handlers and replaced on every Scan call.
        /// </summary>
        TaskCompletionSource<string> _recordTaskCompletionSource;

        #endregion

        #region Constructors 

        public GoogleBarcodeScanner(Activity activity)
        {
            _activity = activity;
            _soundManager = ServiceRegistry.RequestService<ISoundManager>();
        }

        #endregion

        #region Public Methods

        public void Initialize()
        {
        }

        public void Uninitialize()
        {
        }

        public Task<List<string>> ScanBarcodes(IValidator barcodeValidator, int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulators = null,
            bool captureDuplicates = false)
        {
            // Stored in fields that the per-read callback below reads.
            _manipulators = manipulators;
            _captureDuplicates = captureDuplicates;
            _validator = barcodeValidator;
            _logger = ServiceRegistry.RequestService<ILoggingHandler>();
     
            // The bottom text starts at a count of zero and is rewritten with barcodes.Count after
            // each accepted code.
            var view = new SaveableOverlayView(_activity) { BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), 0), HandleDuplicate = captureDuplicates};
            var cm = ServiceRegistry.RequestService<IConfigurationManager>();
            var scanner = new ContinuousBarcodeScannerTaskGoogle(_activity, view);

            var taskCompletion = new TaskCompletionSource<List<string>>();
            var barcodes = new List<string>();
            // Once the save button or a cancel has been handled, any later cancel event is
            // ignored.
            bool cancelProcessed = false;
            // Resets the duplicate and rejection state so that nothing carries over from an
            // earlier batch on this instance.
            _allowDuplicate = false;

            _lastBarcode = string.Empty;
            _lastInvalidBarcode = string.Empty;

            view.ShowTorch = cm?.AllowScanTorch ?? false;

            // Save completes with the codes collected so far, which may be an empty list.
            view.SaveButttonClicked += (s, e) =>
            {
                cancelProcessed = true;
                taskCompletion.TrySetResult(barcodes);
            };

            scanner.OnCanceled += (sender, args) =>
            {
                if (!cancelProcessed)
                {
                    cancelProcessed = true;

                    // No, or the dialog closing without a choice, gives null, and Yes gives the
                    // list; TrySetResult lets only the first of these take effect.
                    if (barcodes.Count > 0)
                    {
                        var captureDialog = new ThemedDialogBuilder(_activity).Alert(DynamicControlHelpers.CurrentLabel(AppMessages.ConfirmLabel), DynamicControlHelpers.CurrentLabel(AppMessages.KeepScansLabel), false);

                        captureDialog.SetPositiveButton(DynamicControlHelpers.CurrentLabel(SystemMessages.NoLabel), () =>
                        {
                            taskCompletion.TrySetResult(null);
                        }).SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.YesLabel), () =>
                        {
                            taskCompletion.TrySetResult(barcodes);
                        }).Display(() =>
                        {
                            taskCompletion.TrySetResult(null);
                        });

                    }
                    else
                    {
                        taskCompletion.TrySetResult(null);
                    }
                }

            };

            view.ToggleTorch += (object sender, bool torchOn) =>
            {
                ToggleDeviceTorch(GoogleVisionScanActivity.CameraSource, torchOn);
            };


            // Called for each read with the raw text and its format. It returns false only after
            // the batch limit completes the task; every other path returns true.
            scanner.ScanContinuously(customBarcodeTypes, (r, f) =>
            {
                if (!string.IsNullOrEmpty(r) && view.CaptureEnabled)
                {
                    // .Result blocks this callback until the manipulators finish, and every
                    // comparison below uses the manipulated value.
                    var maniplulatedCode = BarcodeHelpers.Manipulate(r, _manipulators).Result;

                    // For example, after "A" is accepted, a second read of "A" disables capture,
                    // arms _allowDuplicate and is dropped. Once capture is enabled again, the next
                    // "A" passes the check below and is added a second time.
                    if (_captureDuplicates && !_allowDuplicate && maniplulatedCode == _lastBarcode)
                    {
                        view.CaptureEnabled = false;
                        _allowDuplicate = true;

                        return true;
                    }

                    // A code equal to the most recent rejected one is skipped without any sound or
                    // haptic feedback.
                    if (_lastInvalidBarcode == maniplulatedCode)
                    {
                        return true;
                    }

                    // Evaluates a code that is new to this batch, or any repeat while duplicate
                    // capture is armed; a repeat with duplicate capture off falls through to
                    // return true silently.
                    if ((_captureDuplicates && _allowDuplicate && (maniplulatedCode == _lastBarcode || barcodes.Contains(maniplulatedCode)) || !barcodes.Contains(maniplulatedCode)))
                    {
                        _logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"raw barcode - {r}, barcode type - {f}", null, false);

                        var valid = barcodeValidator.Evaluate(maniplulatedCode);

                        if (valid)
                        {
                            barcodes.Add(maniplulatedCode);

                            view.BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), barcodes.Count);

                            _lastBarcode = maniplulatedCode;
                            // Accepting a code disarms duplicate capture and clears the rejected
                            // code, so a previously rejected code can be evaluated again.
                            _allowDuplicate = false;
                            _lastInvalidBarcode = string.Empty;
                        }
                        else
                        {
                            _lastInvalidBarcode = maniplulatedCode;
                        }

                        view.TopTextColor = valid ? Color.Green : Color.Red;
                        view.TopText = maniplulatedCode;

                        _soundManager?.PlaySound(valid ? SoundType.Success : SoundType.Error);

                        if (!valid && cm != null && cm.VibrateBarcodeError)
                        {
                            ServiceRegistry.RequestService<IHapticProvider>()?.PlayDoubleHaptic(HapticFeedbackStyle.Heavy);
                        }

                        // Equality means the batch ends exactly when the count reaches
                        // maxBatchSize; with 10, the tenth valid code completes the task and
                        // unhooks the scanner, while a limit of 0 or less is never reached.
                        if (barcodes.Count == maxBatchSize)
                        {
                            taskCompletion.TrySetResult(barcodes);
                            scanner.UnhookScannerActivity();

                            return false;
                        }
                    }
                }

                return true;
            });
          
            // Returns at once; the task completes later from the save, cancel or batch-limit paths
            // above.
            return taskCompletion.Task;

        }



        /// <summary>
        /// Single-scan mode starts the activity without requesting a result and completes through
        /// the static events that Scan hooks.
        /// </summary>
        public Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null)
        {
            _validator = validator;
            _soundManager = ServiceRegistry.RequestService<ISoundManager>();
            _logger = ServiceRegistry.RequestService<ILoggingHandler>();

            var cm = ServiceRegistry.RequestService<IConfigurationManager>();

            var overlay = new SaveableOverlayView(_activity)
            {
                SaveButtonText = "",
                BottomText = "",
                TopText = ""
            };

            // Overlay and CustomBarcodeTypes are static on the activity and are assigned before
            // StartActivity.
            GoogleVisionScanActivity.Overlay = overlay;

            overlay.ShowTorch = cm?.AllowScanTorch ?? false;
            overlay.ToggleTorch += (object sender, bool torchOn) =>
            {
                ToggleDeviceTorch(GoogleVisionScanActivity.CameraSource, torchOn);
            };

            var intent = new Intent(_activity, typeof(GoogleVisionScanActivity));
            GoogleVisionScanActivity.CustomBarcodeTypes = customBarcodeTypes;
            _activity.StartActivity(intent);

            // GetScannedBarcode maps empty or faulted results to null.
            return Scan().ContinueWith(GetScannedBarcode);

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Both handlers unhook themselves when they complete the source, so each Scan call ends
        /// with a single unhook.
        /// </summary>
        public Task<string> Scan()
        {
            _recordTaskCompletionSource = new TaskCompletionSource<string>();

            GoogleVisionScanActivity.OnScanCompleted += OnSingleScanCompleted;
            GoogleVisionScanActivity.OnCanceled += OnSingleScanCanceled;

            return _recordTaskCompletionSource.Task;
        }


        public Task<Newtonsoft.Json.Linq.JToken> ScanQRCode()
        {
            // Clears any validator left from an earlier single scan, so the first QR read
            // completes the scan.
            _validator = null;

            var overlay = new SaveableOverlayView(_activity)
            {
                SaveButtonText = "",
                BottomText = "",
                TopText = ""
            };
            GoogleVisionScanActivity.Overlay = overlay;

            var intent = new Intent(_activity, typeof(GoogleVisionScanActivity));
            GoogleVisionScanActivity.CustomBarcodeTypes = new List<string>
            {
                @"QR"
            };

            var cm = ServiceRegistry.RequestService<IConfigurationManager>();

            overlay.ToggleTorch += (object sender, bool torchOn) =>
            {
                ToggleDeviceTorch(GoogleVisionScanActivity.CameraSource, torchOn);
            };

            overlay.ShowTorch = cm?.AllowScanTorch ?? false;

            _activity.StartActivity(intent);

            // The continuation waits on VisibleWaitEvent and then parses the text as JSON; empty,
            // faulted or non-JSON results give null.
            return Scan().ContinueWith((t) =>
            {
                ApplicationState.Instance.VisibleWaitEvent.WaitOne();

                if (t.IsCompleted && !t.IsFaulted && !string.IsNullOrEmpty(t.Result))
                {
                    try
                    {
                        return Newtonsoft.Json.Linq.JToken.Parse(t.Result);
                    }
                    catch (Newtonsoft.Json.JsonReaderException)
                    {
                        return null;
                    }
                }

                return null;
            });
        }

        

        #endregion


        #region Private Methods

        private string GetScannedBarcode(Task<string> scanResult)
        {
            // Blocks the continuation's thread until VisibleWaitEvent is signalled, then passes
            // through only a non-empty result from a task that did not fault.
            ApplicationState.Instance.VisibleWaitEvent.WaitOne();

            if (scanResult.IsCompleted && !scanResult.IsFaulted && !string.IsNullOrEmpty(scanResult.Result))
            {
                return scanResult.Result;
            }

            return null;
        }

        /// <summary>
        /// Finds the android.hardware.Camera behind the Vision CameraSource by scanning its
        /// declared fields, caches it in GoogleVisionScanActivity.ScannerCamera, then sets the
        /// flash mode to "torch" or "off". Exceptions go to ExceptionHandler instead of
        /// propagating.
        /// </summary>
        private void ToggleDeviceTorch(CameraSource cameraSource, bool torchOn)
        {
            try
            {
                // The reflective lookup runs only while no camera is cached; later toggles reuse
                // the cached instance.
                if (GoogleVisionScanActivity.ScannerCamera == null)
                {
                    var cameraSourceObj = cameraSource.JavaCast<Java.Lang.Object>();
                    if (cameraSourceObj != null)
                    {
                        foreach (Field field in cameraSourceObj.Class.GetDeclaredFields())
                        {
                            // Compares the field type's canonical name case-insensitively.
                            if (field.Type.CanonicalName.Equals("android.hardware.camera", StringComparison.OrdinalIgnoreCase))
                            {
                                // Makes the non-public field readable before Get.
                                field.Accessible = true;
                                GoogleVisionScanActivity.ScannerCamera = field.Get(cameraSourceObj) as global::Android.Hardware.Camera;
                                
                                break;
                            }
                        }
                    }
                }

                if (GoogleVisionScanActivity.ScannerCamera != null)
                {
                    var p = GoogleVisionScanActivity.ScannerCamera?.GetParameters();
                    p.FlashMode = torchOn ? @"torch" : @"off";
                    GoogleVisionScanActivity.ScannerCamera?.SetParameters(p);
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ProcessException(e);
            }
        }

        /// <summary>
        /// Completes with null, which both GetScannedBarcode and the QR continuation turn into a
        /// null result.
        /// </summary>
        private void OnSingleScanCanceled()
        {
            UnhookScannerActivity();

            _recordTaskCompletionSource.TrySetResult(null);
        }

        /// <summary>
        /// Returns true to keep scanning after a rejected code and false once a code is accepted. A
        /// rejected code equal to _lastBarcode is ignored, so one invalid code held in view gives a
        /// single error sound and haptic.
        /// </summary>
        private bool OnSingleScanCompleted(string barcode, BarcodeFormat format)
        {
            _logger?.LogMessage(DiagnosticsHandlers.LoggingLevel.Information, $"raw barcode - {barcode}, barcode type - {format}", null, false);

            if (_validator != null)
            {
                if (!_validator.Evaluate(barcode))
                {
                    if (_lastBarcode == barcode)
                    {
                        return true;
                    }

                    _soundManager?.PlaySound(SoundType.Error);

                    var cm = ServiceRegistry.RequestService<IConfigurationManager>();

                    if (cm != null && cm.VibrateBarcodeError)
                    {
                        ServiceRegistry.RequestService<IHapticProvider>()?.PlayDoubleHaptic(HapticFeedbackStyle.Heavy);
                    }

                    _lastBarcode = barcode;
                    return true;
                }

                // The success sound plays only when a validator exists; without one, any code is
                // accepted silently.
                _soundManager?.PlaySound(SoundType.Success);
            }

            UnhookScannerActivity();

            _recordTaskCompletionSource.TrySetResult(barcode);

            return false;
        }

        /// <summary>
        /// Detaches both static handlers so that later activity events do not complete an already
        /// finished task.
        /// </summary>
        private void UnhookScannerActivity()
        {
            GoogleVisionScanActivity.OnCanceled -= OnSingleScanCanceled;
            GoogleVisionScanActivity.OnScanCompleted -= OnSingleScanCompleted;
        }

        #endregion
    }
}
