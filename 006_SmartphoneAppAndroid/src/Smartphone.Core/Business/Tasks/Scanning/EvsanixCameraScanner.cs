/*
 * Launches a separate scanning activity for camera barcode capture and returns the strings it
 * reports. ScanBarcode, ScanBarcodes and ScanQRCode all go through GetBarcodes. GetBarcodes packs
 * the settings into intent extras and hands the validator and manipulators over through static
 * properties on the activity. It then awaits the activity result through a semaphore that the
 * OnActivityResultEvent handler releases. A static semaphore admits one scan at a time across
 * instances, so those static properties are not replaced mid-scan. When the activity returns
 * cancelled but holding barcodes, KeepScans asks the user on the UI thread whether to keep them.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;
using Evsanix.DataCapture.Barcode.Data;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Activities.ScanActivity;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Smartphone.App.Android.Business.Tasks.Scanning
{
    public class EvsanixCameraScanner : Java.Lang.Object, ICameraScanner
    {
        #region Fields

        private bool _vibrate = false;
        private MainActivity _activity;
        private string _key;
        private TaskCompletionSource<bool> _taskCompletionSource;
        private bool _laserMode = true;
        /// <summary>
        /// Fallback list that GetBarcodeTypes returns when neither the caller nor the configuration
        /// supplies a recognised type name.
        /// </summary>
        private readonly List<Symbology> _defaultBarcodeFormats = new List<Symbology> { Symbology.Code39, Symbology.Code128, Symbology.Code93, Symbology.InterleavedTwoOfFive, Symbology.DataMatrix };

        /// <summary>
        /// Maps configured type names to symbologies; "I2Of5" and "ITF14" both map to
        /// InterleavedTwoOfFive, and lookups are case-sensitive because the default string comparer
        /// is used.
        /// </summary>
        private readonly Dictionary<string, Symbology> _barcodeFormatMap = new Dictionary<string, Symbology>
            {
                {@"EAN13", Symbology.Ean13Upca},
                {@"Code128", Symbology.Code128},
                {@"Code39", Symbology.Code39},
                {@"Code93", Symbology.Code93},
                {@"I2Of5", Symbology.InterleavedTwoOfFive},
                {@"DataMatrix", Symbology.DataMatrix},
                {@"PDF417", Symbology.Pdf417},
                {@"QR", Symbology.Qr},
                {@"EAN8", Symbology.Ean8},
                {@"Aztec", Symbology.Aztec},
                {@"UPCE", Symbology.Upce},
                {@"ITF14", Symbology.InterleavedTwoOfFive}
            };

        #endregion

        #region Constructors

        public EvsanixCameraScanner(MainActivity activity, EvsanixSettings settings)
        {
            _activity = activity;
            _laserMode = settings.LaserMode;
            _vibrate = settings.VibrateOn;
            // AndroidApiKey takes precedence, and ApiKey is used only when it is null; the chosen
            // key is sent to the activity as the LICENSE extra.
            _key = settings.AndroidApiKey ?? settings.ApiKey;
        }

        #endregion

        #region Public Methods

        public void Initialize()
        {

        }

        public async Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null)
        {
            // Asks for at most one barcode; the result is null when GetBarcodes returns null (no
            // activity, an exception or discarded scans) or an empty list.
            var resultList = await GetBarcodes(customBarcodeTypes, 1, validator);

            return resultList?.FirstOrDefault();
        }

        public async Task<List<string>> ScanBarcodes(IValidator barcodeValidator, int maxBatchSize = 10,
                                                      bool displaySavePrompt = false, List<string> customBarcodeTypes = null,
                                                      List<IDynamicFormActionHandler> manipulators = null, bool captureDuplicates = false)
        {

            // Forwards the batch limit, validator, manipulators and duplicate flag; ToList copies
            // the returned IList into a List, or the result stays null.
            var result = await GetBarcodes(customBarcodeTypes, maxBatchSize, barcodeValidator, manipulators, captureDuplicates);

            return result?.ToList();
        }

        public async Task<JToken> ScanQRCode()
        {
            // Restricts the activity to QR codes and a single result, with no validator supplied.
            var result = await GetBarcodes(new List<string> { @"QR" }, 1);

            if (result != null && result.Any())
            {
                try
                {
                    // Only the first barcode is parsed; text that is not valid JSON yields null
                    // instead of an exception.
                    return JToken.Parse(result.First());
                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    return null;
                }
            }

            return null;
        }

        public void Uninitialize()
        {

        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Returns the activity's BARCODES list, which can itself be null when the result carries
        /// no data. It returns null when there is no activity, when an exception is caught, or when
        /// the user discards a cancelled batch.
        /// </summary>
        private async Task<IList<string>> GetBarcodes(List<string> barcodeTypes = null, int maxBarcodes = 1,
                                                       IValidator validator = null,
                                                       List<IDynamicFormActionHandler> manipulators = null, bool captureDuplicates = false)
        {
            if (_activity == null)
            {
                return null;
            }

            // The static semaphore starts with a count of 1, so concurrent calls from any instance
            // queue here until the previous call's finally block releases it.
            if (SingleAccessSS != null)
            {
                await SingleAccessSS.WaitAsync();
            }

            try
            {
                var intent = new Intent(_activity, typeof(EvsanixCameraScannerActivity));

                if (barcodeTypes != null)
                {
                    // Copies the type names into an array; when barcodeTypes is null the extra is
                    // left out entirely.
                    intent.PutStringArrayListExtra("BARCODE_TYPES", barcodeTypes.Select(i => i).ToArray());
                }


                intent.PutExtra("MAX_BARCODES", maxBarcodes);
                intent.PutExtra("LASER_MODE_ENABLED", _laserMode);
                intent.PutExtra("VIBRATE_ENABLED", _vibrate);
                intent.PutExtra("LICENSE", _key);
                intent.PutExtra("CAPTURE_DUPLICATE", captureDuplicates);

                // Each one is assigned only when non-null, and the finally block resets both to
                // null after every scan, so a call without them leaves them null.
                if (validator != null)
                {
                    EvsanixCameraScannerActivity.Validator = validator;
                }

                if (manipulators != null)
                {
                    EvsanixCameraScannerActivity.Manipulators = manipulators;
                }

                // Starts at zero, so the WaitAsync below blocks until the result handler releases
                // it once.
                var ss = new SemaphoreSlim(0);
                IList<string> barcodes = null;
                var cancelled = false;

                EventHandler<ActivityResultEventArgs> eh = (e, args) =>
                {
                    // Results for other requests started from the same activity are ignored; only
                    // the request code passed to StartActivityForResult below is handled.
                    if (args?.RequestCode == 5279)
                    {
                        try
                        {
                            // With no Data intent, barcodes stays null and cancelled stays false,
                            // but finally still releases the semaphore so the awaiting call
                            // resumes.
                            if (args.Data != null)
                            {

                                barcodes = args.Data.GetStringArrayListExtra("BARCODES");
                                cancelled = args.ResultCode == Result.Canceled;
                            }
                        }
                        finally
                        {
                            ss.Release();
                        }
                    }
                };

                // The handler is attached before the activity starts and detached after the wait,
                // so results from later scans do not reach this closure.
                _activity.OnActivityResultEvent += eh;

                _activity.StartActivityForResult(intent, 5279);

                await ss.WaitAsync();

                _activity.OnActivityResultEvent -= eh;

                // Only a cancelled scan that still collected barcodes prompts the user; a
                // cancelled scan with none, or a normal finish, returns the list directly.
                if (cancelled && barcodes != null && barcodes.Any())
                {
                    if (!await KeepScans())
                    {
                        return null;
                    }
                }

                return barcodes;
            }
            catch (Exception e)
            {
                // The error is logged and swallowed; after finally runs, execution falls through
                // to return null.
                global::Android.Util.Log.Error(@"Fluid", e.Message);
            }
            finally
            {
                // Ensure no action handlers hanging around where they shouldn't be
                EvsanixCameraScannerActivity.Validator = null;
                EvsanixCameraScannerActivity.Manipulators = null;
                // Releases the single-scan gate for the next queued caller.
                SingleAccessSS?.Release();
            }

            return null;
        }



        /// <summary>
        /// The result travels back through _taskCompletionSource because RunOnUiThread takes a
        /// lambda whose completion cannot be awaited here. The No button yields false, which makes
        /// GetBarcodes return null, and the Yes button yields true, which keeps the barcodes.
        /// </summary>
        private async Task<bool> KeepScans()
        {
            this._taskCompletionSource = new TaskCompletionSource<bool>();

            _activity.RunOnUiThread(async () =>
            {
                var semaphore = new SemaphoreSlim(0);
                var keepScans = false;

                new ThemedDialogBuilder(_activity).Alert(DynamicControlHelpers.CurrentLabel(AppMessages.ConfirmLabel), DynamicControlHelpers.CurrentLabel(AppMessages.KeepScansLabel), false).
                    SetPositiveButton(DynamicControlHelpers.CurrentLabel(SystemMessages.NoLabel), () =>
                    {
                        keepScans = false;
                    }).SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.YesLabel), () =>
                    {
                        keepScans = true;
                    }).Display(() =>
                    {
                        // The callback passed to Display releases the semaphore, so SetResult runs
                        // only after it fires, with whatever value a button assigned (false by
                        // default).
                        semaphore.Release();
                    });

                await semaphore.WaitAsync();

                this._taskCompletionSource.SetResult(keepScans);
            });

            return await this._taskCompletionSource.Task;
        }

        /// <summary>
        /// Uses the caller's list, or else the configured BarcodeTypes, and skips unknown names. If
        /// nothing matches, the default list is returned. For example, {"QR","Foo"} gives [Qr],
        /// while {"Foo"} or an empty list gives the defaults.
        /// </summary>
        private List<Symbology> GetBarcodeTypes(List<string> customBarcodeTypes)
        {
            if (customBarcodeTypes == null)
            {
                customBarcodeTypes = ServiceRegistry.RequestService<IConfigurationManager>()?.BarcodeTypes;
            }

            if (customBarcodeTypes != null && customBarcodeTypes.Any())
            {
                var formatList = new List<Symbology>();

                foreach (var type in customBarcodeTypes)
                {
                    if (_barcodeFormatMap.ContainsKey(type))
                    {
                        formatList.Add(_barcodeFormatMap[type]);
                    }
                }

                if (formatList.Any())
                {
                    return formatList;
                }
            }

            return _defaultBarcodeFormats;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Being static, it serialises scans across every EvsanixCameraScanner instance; its
        /// initial count of 1 admits one GetBarcodes call at a time.
        /// </summary>
        private static SemaphoreSlim SingleAccessSS = new SemaphoreSlim(1);

        #endregion
    }
}
