/*
 * Wraps the ZXing mobile scanner to offer three camera scanning modes: a continuous batch scan
 * that collects validated, optionally manipulated barcodes, a single scan checked by an optional
 * validator, and a QR scan whose text is parsed as JSON. Accepted formats come from
 * caller-supplied type names, else the configured types, else a fixed default list, with names
 * mapped through a lookup table. The batch scan keeps its duplicate and invalid-read tracking in
 * instance fields, so each ScanBarcodes call resets them and overlapping batch scans on one
 * instance would share that state. Results come back as tasks completed from scanner callbacks or
 * continuations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;

using Newtonsoft.Json.Linq;

using Smartphone.App.Android.Device.Scanning;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Widget.Scanning;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

using ZXing;
using ZXing.Mobile;

using AppColor = Android.Graphics.Color;
using Result = ZXing.Result;
using DynamicFormViewModel = Smartphone.Core.Business.DynamicForms.IDynamicFormViewModelShared;

namespace Smartphone.App.Android.Business.Tasks.Scanning
{
    public class ZXingCameraScanner : ICameraScanner
	{
        Activity _activity;
        private IValidator _validator;
		private ISoundManager _soundManager;
		private ILoggingHandler _logger;
		/// <summary>
		/// When true, the same barcode may be captured more than once within one batch.
		/// </summary>
		private bool _captureDuplicates;
		/// <summary>
		/// False right after a valid capture, so the next read of that same barcode (duplicate mode
		/// only) turns capture off on the overlay instead of adding it again; that read sets this
		/// back to true.
		/// </summary>
		private bool _allowDuplicate;
		/// <summary>
		/// Barcode that last failed validation; repeat reads of it are ignored until a valid
		/// capture clears it, so the error sound and haptic do not fire on every frame.
		/// </summary>
		private string _lastInvalidBarcode;
		private string _lastBarcode;
		private List<IDynamicFormActionHandler> _manipulators;

        public ZXingCameraScanner(Activity activity)
        {
            _activity = activity;
			_soundManager = ServiceRegistry.RequestService<ISoundManager>();
		}

		public void Initialize()
		{
			MobileBarcodeScanner.Initialize(_activity.Application);
		}

		public void Uninitialize()
		{
			MobileBarcodeScanner.Uninitialize(_activity.Application);
		}

		public Task<List<string>> ScanBarcodes(IValidator barcodeValidator, int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulators = null, bool captureDuplicates = false)
        {
			// Stored for consistency, but the batch callback below uses barcodeValidator directly.
			_validator = barcodeValidator;
			// Added because the scanner keeps calling itself multiple times when the 
			// validation fails. This will flag the current bad barcode to try to bypass 
			// the issue.
			IConfigurationManager cm = ServiceRegistry.RequestService<IConfigurationManager>();
			_logger = ServiceRegistry.RequestService<ILoggingHandler>();
			_captureDuplicates = captureDuplicates;
			// All tracking state is reset per call because the fields outlive a single scan
			// session.
			_allowDuplicate = true;
			_lastBarcode = string.Empty;
			_lastInvalidBarcode = string.Empty;
			_manipulators = manipulators;

			ContinuousBarcodeScannerTaskZXing scanner = new ContinuousBarcodeScannerTaskZXing(_activity);
			//   Define the barcode formats you want to accept
			List<BarcodeFormat> formats = new List<BarcodeFormat>();
			// Same precedence as GetBarcodeFormats, except this default list leaves out EAN_13.
			if (customBarcodeTypes != null && customBarcodeTypes.Any())
			{
				formats = ConvertScanTypes(customBarcodeTypes);
			}
			else
			{
                if (cm.BarcodeTypes != null && cm.BarcodeTypes.Any())
				{
					formats = ConvertScanTypes(cm.BarcodeTypes);
				}
				else
				{
					formats = new List<BarcodeFormat>()
					{
						BarcodeFormat.CODE_39,
						BarcodeFormat.CODE_128,
						BarcodeFormat.CODE_93,
						BarcodeFormat.ITF,
                        BarcodeFormat.DATA_MATRIX
					};
				}
			}

			var options = new MobileBarcodeScanningOptions() { PossibleFormats = formats };

			// Finished by save, by reaching the batch limit or by cancel; TrySetResult is used
			// throughout because these paths can race and only the first result counts.
			TaskCompletionSource<List<string>> taskCompletion = new TaskCompletionSource<List<string>>();

			List<string> barcodes = new List<string>();
			SaveableZXingOverlayView view = new SaveableZXingOverlayView(_activity) { HandleDuplicate = captureDuplicates };
			view.BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), 0);
            view.ShowTorch = cm.AllowScanTorch;
			scanner.CustomOverlay = view;

			// Set by complete so that a later OnCanceled event neither shows the keep-scans prompt
			// nor overwrites the result already set.
			bool canceledCalled = false;
			Action complete = () =>
			{
				canceledCalled = true;
				scanner.Cancel(); //close the barcode scanner
				taskCompletion.TrySetResult(barcodes); //release the task
			};

			view.ToggleTorch += (s, e) =>
			{
				scanner.ToggleTorch();
				view.TorchState = scanner.IsTorchOn;
			};

			view.SaveButttonClicked += (s, e) =>
			{
				complete();
			};

			scanner.OnCanceled += (sender, args) =>
			{
				if (!canceledCalled) //make sure we haven't already canceled this task
				{
					canceledCalled = true;
					// The positive button is labelled No and discards the batch (result null), the
					// negative button is labelled Yes and keeps it; dismissing the dialog also
					// yields null.
					if (barcodes.Count > 0)
					{
						// Prompt user to save/clear
						new ThemedDialogBuilder(_activity)
							.Alert(DynamicControlHelpers.CurrentLabel(AppMessages.ConfirmLabel), DynamicControlHelpers.CurrentLabel(AppMessages.KeepScansLabel))
							.SetPositiveButton(
								DynamicControlHelpers.CurrentLabel(SystemMessages.NoLabel),
								() =>
								{
									// Clear
									taskCompletion.TrySetResult(null);
								})
							.SetNegativeButton(
								DynamicControlHelpers.CurrentLabel(SystemMessages.YesLabel),
								() =>
								{
									// Save
									taskCompletion.TrySetResult(barcodes);
								})
							.Display(() => taskCompletion.TrySetResult(null));
					}
					else
						taskCompletion.TrySetResult(null);
				}
			};

			ISoundManager soundManager = ServiceRegistry.RequestService<ISoundManager>();
			scanner.ScanContinuously(options, r =>
			{
				if (!string.IsNullOrEmpty(r.Text) && view.CaptureEnabled)
				{
					// Blocks on the async manipulation inside the scan callback; without
					// manipulators the raw text comes back unchanged.
					string barcode = r.Text.Manipulate(_manipulators).Result;

					// Trace with duplicates on: "A" is valid, so _lastBarcode is "A" and
					// _allowDuplicate false; the next read of "A" disables capture and sets
					// _allowDuplicate true; once capture is enabled again, another "A" passes the
					// test below and is added a second time.
					if (_captureDuplicates && !_allowDuplicate && barcode == _lastBarcode)
					{
						view.CaptureEnabled = false;
						_allowDuplicate = true;
						return;
					}

					if (_lastInvalidBarcode == barcode)
						return;

					// && binds tighter than ||, so this means (duplicate mode, duplicate allowed,
					// already seen) OR not yet in the batch; without duplicate mode a barcode
					// already collected is skipped silently.
					if (_captureDuplicates && _allowDuplicate && (barcode == _lastBarcode || barcodes.Contains(barcode)) || !barcodes.Contains(barcode))
					{
						_logger?.LogMessage(LoggingLevel.Information, $"raw barcode - {r.Text}, barcode type - {r.BarcodeFormat.ToString()}");
						bool isValid = barcodeValidator.Evaluate(barcode);
						if (isValid)
						{
							barcodes.Add(barcode);
							view.BottomText = string.Format(DynamicControlHelpers.CurrentLabel(SystemMessages.BarcodesScannedLabel), barcodes.Count);
							_lastBarcode = barcode;
							_allowDuplicate = false;
							_lastInvalidBarcode = string.Empty;
						}
						else
						{
							_lastInvalidBarcode = barcode;
						}
						view.TopTextColor = isValid ? AppColor.Green : AppColor.Red;
						view.TopText = barcode;
						soundManager?.PlaySound(isValid ? SoundType.Confirmation : SoundType.Error);
                        if (!isValid && cm.VibrateBarcodeError)
                        {
							IHapticProvider hapticProvider = ServiceRegistry.RequestService<IHapticProvider>();
                            hapticProvider?.PlayDoubleHaptic();
                        }

                        // Each valid capture adds exactly one barcode, so equality is reached on
                        // the limit; with maxBatchSize zero or below the batch ends only through
                        // save or cancel.
                        if (barcodes.Count == maxBatchSize)
						{
							complete();
						}
					}
				}
			});

			return taskCompletion.Task;
		}

		public Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null)
		{
			_validator = validator;
			_soundManager = ServiceRegistry.RequestService<ISoundManager>();
			_logger = ServiceRegistry.RequestService<ILoggingHandler>();

			// Switches the shared ZxingActivity flag off before this single-result scan.
			ZxingActivity.ScanContinuously = false;
            
            // create the overlay
            SaveableZXingOverlayView view = new SaveableZXingOverlayView(_activity);
			view.SaveButtonText = "";
			view.BottomText = "";
			view.TopText = "";
            view.ShowTorch = ServiceRegistry.RequestService<IConfigurationManager>().AllowScanTorch;


			MobileBarcodeScanner scanner = new MobileBarcodeScanner();
			view.ToggleTorch += (s, e) =>
			{
				scanner.ToggleTorch();
				view.TorchState = scanner.IsTorchOn;
			};
			scanner.UseCustomOverlay = true;
			scanner.CustomOverlay = view;

			MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions() { PossibleFormats = GetBarcodeFormats(customBarcodeTypes) };

			// The continuation has no options, so GetScannedBarcode runs whether the scan
			// completed, faulted or was cancelled.
			return scanner
				.Scan(options)
				.ContinueWith(t => GetScannedBarcode(t));
		}

		/// <summary>
		/// Unknown names are dropped, so ["Code39", "Foo"] gives [CODE_39], and a list of only
		/// unknown names gives an empty list rather than the defaults.
		/// </summary>
		public static List<BarcodeFormat> GetBarcodeFormats(List<string> customBarcodeTypes)
		{
			List<BarcodeFormat> formats;
			IConfigurationManager cm = ServiceRegistry.RequestService<IConfigurationManager>();
			if (customBarcodeTypes != null && customBarcodeTypes.Any())
			{
                formats = ConvertScanTypes(customBarcodeTypes);
			}
			else
			{
				if (cm.BarcodeTypes != null && cm.BarcodeTypes.Any())
				{
                    formats = ConvertScanTypes(cm.BarcodeTypes);
				}
				else
                {
					formats = new List<BarcodeFormat>()
					{
						BarcodeFormat.CODE_39,
						BarcodeFormat.CODE_128,
						BarcodeFormat.CODE_93,
						BarcodeFormat.ITF,
						BarcodeFormat.DATA_MATRIX,
						BarcodeFormat.EAN_13
					};

				}
			}
            return formats;
		}

		public Task<JToken> ScanQRCode()
		{
			MobileBarcodeScanner scanner = new MobileBarcodeScanner();
			var options = new MobileBarcodeScanningOptions() { PossibleFormats = new List<BarcodeFormat>() { BarcodeFormat.QR_CODE } };
			return scanner
				.Scan(options)
				.ContinueWith((Task<Result> t) =>
				{
					// Blocks the continuation thread until the application's visible wait event is
					// signalled, before the result is handed back.
					ApplicationState.Instance.VisibleWaitEvent.WaitOne();
					// Cancelled, faulted or empty scans and text that is not valid JSON all yield
					// null; text like 123 parses to a JSON value token rather than an object.
					if (t.IsCompleted && !t.IsFaulted && t.Result != null && !string.IsNullOrEmpty(t.Result.Text))
					{
						try
						{
							return JToken.Parse(t.Result.Text);
						}
						catch (Newtonsoft.Json.JsonReaderException)
						{
							return null;
						}
					}
					else
						return null;
				});
		}

		private string GetScannedBarcode(Task<Result> scanResult)
		{
			// Same wait as ScanQRCode, applied before validation sounds are played.
			ApplicationState.Instance.VisibleWaitEvent.WaitOne();
			string barcode = string.Empty;
			// An empty scan still reaches the validator as an empty string.
			if (scanResult.IsCompleted && !scanResult.IsFaulted && scanResult.Result != null && !string.IsNullOrEmpty(scanResult.Result.Text))
			{
				barcode = scanResult.Result.Text;
				_logger?.LogMessage(LoggingLevel.Information, $"raw barcode - {barcode}, barcode type - {scanResult.Result.BarcodeFormat}");
			}
			if (_validator != null)
			{
				// A rejected barcode plays the error sound, optionally a double haptic, and
				// returns null; an accepted one plays the confirmation sound; with no validator no
				// sound is played.
				if (!_validator.Evaluate(barcode))
				{
					_soundManager?.PlaySound(SoundType.Error);
                    IConfigurationManager cm = ServiceRegistry.RequestService<IConfigurationManager>();
                    if (cm != null)
                    {
                        if (cm.VibrateBarcodeError)
                        {
                            IHapticProvider hapticProvider = ServiceRegistry.RequestService<IHapticProvider>();
                            hapticProvider?.PlayDoubleHaptic();
                        }
                    }
					_lastBarcode = barcode;
					return null;
				}
				else
				{
					_soundManager?.PlaySound(SoundType.Confirmation);
				}
			}
			// Checked again so an empty or failed scan returns null even when the validator
			// accepted the empty string.
			if (scanResult.IsCompleted && !scanResult.IsFaulted && scanResult.Result != null && !string.IsNullOrEmpty(scanResult.Result.Text))
                return scanResult.Result.Text;
			else
				return null;
		}

        /// <summary>
        /// Keys match exactly and case-sensitively under the default comparer; I2Of5 and ITF14 both
        /// map to ITF.
        /// </summary>
        private static readonly Dictionary<string, BarcodeFormat> _typeDefaults = new Dictionary<string, BarcodeFormat>()
		{
			{"EAN13", BarcodeFormat.EAN_13 },
			{"Code128", BarcodeFormat.CODE_128},
			{"Code39", BarcodeFormat.CODE_39 },
			{"Code93", BarcodeFormat.CODE_93 },
			{"I2Of5", BarcodeFormat.ITF },
			{"DataMatrix", BarcodeFormat.DATA_MATRIX },
			{"PDF417", BarcodeFormat.PDF_417 },
			{"QR", BarcodeFormat.QR_CODE },
			{"EAN8", BarcodeFormat.EAN_8 },
			{"Aztec", BarcodeFormat.AZTEC },
			{"UPCE", BarcodeFormat.UPC_E },
			{"ITF14", BarcodeFormat.ITF }
		};

		/// <summary>
		/// An inner join that keeps the order of barcodeTypes, drops unknown names and repeats
		/// formats for repeated names: ["QR", "EAN8", "QR"] gives [QR_CODE, EAN_8, QR_CODE].
		/// </summary>
		private static List<BarcodeFormat> ConvertScanTypes(List<string> barcodeTypes)
		{
			return barcodeTypes.Join(
				_typeDefaults,
				b => b,
				td => td.Key,
				(b, td) => td.Value).ToList();
		}
	}

	public static class BarcodeHelpers
	{
		/// <summary>
		/// Hands the barcode to the handlers through the current form's property bag and reads back
		/// what they leave; if manipulators is null or the view model, bag or process is missing,
		/// the input is returned unchanged.
		/// </summary>
		public async static Task<string> Manipulate(this string b, List<IDynamicFormActionHandler> manipulators)
		{
			if (manipulators != null)
			{
				DynamicFormViewModel vm = ServiceRegistry.RequestService<DynamicFormViewModel>();
				if (vm != null && vm.PropertyBag != null && vm.CurrentProcess != null)
				{
					// The handlers read and rewrite this process-level key, which is how the value
					// passes between them.
					vm.PropertyBag.UpdateBag("TempManipulatedBarcode", b, global::Smartphone.Core.Business.Configuration.PropertyBag.PropertyBagUpdateType.ProcessLevel);

					Smartphone.Core.Business.DynamicForms.EvaluationContext ec = Smartphone.Core.Business.DynamicForms.EvaluationContext.Default();
					// Handlers run one after another in list order, each awaited, so each sees the
					// previous one's result.
					foreach (IDynamicFormActionHandler d in manipulators)
						await d.CallHandler(new Smartphone.Core.Business.Configuration.Actions.DynamicFormAction(Smartphone.Core.Business.Configuration.Actions.ActionType.ManipulateBarcode), ec);

					object manBarcode = vm.PropertyBag["TempManipulatedBarcode"];
					// A null value left in the bag becomes an empty string, which the batch scan
					// then ignores as an empty read.
					return manBarcode == null ? string.Empty : manBarcode.ToString();
				}
			}
			return b;
		}
	}
}
