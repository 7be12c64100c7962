/*
 * Wraps one or more Honeywell barcode readers behind the app's IScanner contract: it opens each
 * connected reader, sends it one shared dictionary of enabled symbologies and decode options, and
 * turns each decode into a BarcodeRead event. Activity lifecycle calls drive it. OnResume
 * discovers readers and hands a reader dictionary to the _scanners SafeCaller, whose initialise
 * delegate resets _settings and opens every reader. OnPause, Close and configuration changes clear
 * that dictionary, and the cleanup delegate closes each reader. _settings is built once per
 * initialise pass from SelectedReader's keys and the configuration manager, and a static
 * Guid-keyed registry lets other code find an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Android.Util;
using Honeywell.AIDC.CrossPlatform;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Timer = System.Timers.Timer;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    /// <summary>
    /// Lifecycle overrides come from ScannerBase; enabling, soft triggering and the BarcodeRead
    /// event fulfil IScanner.
    /// </summary>
    public class HoneywellScanner : ScannerBase, IScanner
    {
        private const string _bluetoothScannerName = "dcs.scanner.ble";
        /// <summary>
        /// Reader name matched by SoftTrigger; only a reader cached under this key can be
        /// soft-triggered.
        /// </summary>
        private const string _internalscanner = "dcs.scanner.imager";
        /// <summary>
        /// Process-wide registry shared by all instances; every access goes through lock
        /// (Instances), so Get and Set may be called from different threads.
        /// </summary>
        private static readonly Dictionary<Guid, HoneywellScanner>  Instances = new Dictionary<Guid, HoneywellScanner>();
        /// <summary>
        /// Readers are cached by scanner name and nothing here removes them, so a reader seen on
        /// one resume is reused as the same object on later resumes rather than recreated.
        /// </summary>
        private Dictionary<string, BarcodeReader> mBarcodeReaders = new Dictionary<string, BarcodeReader>();
        /// <summary>
        /// Settings sent to every opened reader, keyed by SelectedReader's SettingKeys; filled once
        /// per initialise pass and replaced with a new empty dictionary whenever the initialise
        /// delegate runs.
        /// </summary>
        private Dictionary<string, object> _settings = new Dictionary<string, object>();
        /// <summary>
        /// Holds the current reader dictionary and runs requests against it; the delegates given in
        /// the constructor are the ones that open and close the readers it holds.
        /// </summary>
        private SafeCaller<Dictionary<string, BarcodeReader>> _scanners;

        /// <summary>
        /// Assigned by GetBarcodeReaders and by the cleanup loop; CreateSymbologyDictionary reads
        /// its SettingKeys and SettingValues, so it must be non-null before any reader is opened
        /// with a configuration manager present.
        /// </summary>
        public BarcodeReader SelectedReader { get; set; }
        private IList<BarcodeReaderInfo> _readerList;
        private IConfigurationManager _configurationManager;
        /// <summary>
        /// Soft trigger state, flipped on each SoftTrigger call that finds the internal imager.
        /// </summary>
        private bool _softTriggered;
        /// <summary>
        /// Last requested enable state, kept so the getter reports it even when no readers are
        /// held.
        /// </summary>
        private bool _scannerEnabled;

        public HoneywellScanner()
        {
            // lockObject is passed as null; both delegates capture this instance and act on its
            // fields, such as SelectedReader and _settings.
            _scanners = new SafeCaller<Dictionary<string, BarcodeReader>>(
                lockObject: null,
                cleanupAction: async scanners =>
                {
                    if (scanners != null)
                    {
                        foreach (var scanner in scanners)
                        {
                            // SelectedReader is pointed at each reader as it is closed, so after
                            // cleanup it refers to the last reader in the dictionary.
                            SelectedReader = scanner.Value;
                            await CloseBarcodeScanner(scanner.Value);
                        }
                    }
                },
                initialiseAction: async scanners =>
                {
                    // A fresh empty dictionary makes CreateSymbologyDictionary rebuild on the
                    // first open of this pass and pick up configuration changes; later opens in
                    // the same pass reuse it, because its Any check returns early.
                    _settings = new Dictionary<string, object>();
                    foreach (var scanner in scanners)
                    {
                        // Readers are opened one after another; each await finishes before the
                        // next open starts.
                        await OpenReader(scanner.Value);
                    }
                }
            );
        }

        public static HoneywellScanner Get(Guid id)
        {
            lock (Instances)
            {
                // When no instance is registered under id, TryGetValue leaves scanner at its
                // default, so null is returned.
                Instances.TryGetValue(id, out HoneywellScanner scanner);

                return scanner;
            }
        }

        public static void Set(Guid id, HoneywellScanner instance)
        {
            lock (Instances)
            {
                // Passing null unregisters id; otherwise the instance replaces any earlier one
                // under the same id.
                if (instance == null)
                {
                    Instances.Remove(id);
                }
                else
                {
                    Instances[id] = instance;
                }
            }
        }
        
        public override void OnCreate()
        {
            // Registers this instance as the active scanner in DynamicFormViewModelShared;
            // OnDestroy clears it again.
            DynamicFormViewModelShared.SetActiveScanner(this);
        }

        public override void OnResume()
        {
            // Paired with OnPause: readers are discovered and opened on each resume and released
            // on each pause.
            InitializeScanner();
        }

        public override void OnPause()
        {
            UninitScanner();
        }

        public override void OnDestroy()
        {
            // Disabling goes through the setter, so EnableAsync(false) is requested on every held
            // reader before the active scanner is cleared.
            if (this.ScannerEnabled) 
                this.ScannerEnabled = false;
            DynamicFormViewModelShared.ClearActiveScanner();
        }

        public bool IsInBuiltScanner => true;

        public event EventHandler<BarcodeReadEventArgs> BarcodeRead;

        public bool SoftTriggerSupported => true;
        public bool ScannerEnabled
        {
            get => _scannerEnabled;
            set
            {
                // The field is written before the request so the lambda below reads the new value.
                _scannerEnabled = value;
                // ForRequest runs the lambda against the held reader dictionary; errors are routed
                // to OnErrorLog with the given message.
                _scanners.ForRequest(barcodeReader =>
                    {
                        // The dictionary is null when no reader set is held, for example after a
                        // pause; the flag is still stored for the getter.
                        if (barcodeReader == null) return;
                        foreach (var keyValuePair in barcodeReader)
                        {
                            // EnableAsync is not awaited, so the setter returns before readers
                            // finish enabling or disabling, and a failure inside the returned task
                            // is not seen by this lambda.
                            keyValuePair.Value.EnableAsync(_scannerEnabled);
                        }
                    }).OnErrorLog("Error setting enabling / disabling scanner")
                    .Invoke();
            }
        }

        public void Close()
        {
            // Clears the SafeCaller's reader dictionary, the same step OnPause takes through
            // UninitScanner.
            _scanners.Clear();
        }

        public override void InitializeScannerOnConfigChange()
        {
            // Clearing and then initialising reruns the whole open path, including a rebuild of
            // _settings from the configuration manager that InitializeScanner fetches anew.
            // InitializeScanner is async void, so this returns once it reaches its first await.
            this.UninitScanner();
            this.InitializeScanner();
        }

        public void Open()
        {
            InitializeScanner();
        }

        public void SoftTrigger()
        {
            _scanners.ForRequest(scanners =>
            {
                if (scanners == null) return;
                // FirstOrDefault over a dictionary yields a default KeyValuePair when no key
                // matches; its Value is null, which the next check catches.
                var scannerPair = scanners.FirstOrDefault(r => r.Key == _internalscanner);

                if (scannerPair.Value != null)
                {
                    // The flag flips before the call, so the first press sends true and the next
                    // sends false; it is not reset when readers are reopened.
                    _softTriggered = !_softTriggered;
                    // Not awaited; a failed trigger does not roll the flag back.
                    scannerPair.Value.SoftwareTriggerAsync(_softTriggered);
                }
            }).OnErrorLog("Error handling soft trigger").Invoke();
        }

        /// <summary>
        /// async void: callers such as OnResume cannot await it, and control returns to them at the
        /// first await below.
        /// </summary>
        private async void InitializeScanner()
        {
            // Fetched on every initialise and stored for CreateSymbologyDictionary; if no manager
            // is registered, the settings dictionary stays empty.
            _configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Must complete before the factory below runs, because GetBarcodeReaders iterates
            // _readerList.
            _readerList = await BarcodeReader.GetConnectedBarcodeReaders(global::Android.App.Application.Context);
            // The factory returns the cached mBarcodeReaders dictionary itself, after adding any
            // newly connected reader names to it.
            _scanners.SetIfNoInstance(() =>
            {
                GetBarcodeReaders();
                return mBarcodeReaders;
            }).Invoke();
        }

        private void UninitScanner()
        {
            _scanners.Clear();
        }

        /// <summary>
        /// Creates or reuses a reader for each connected name. SelectedReader ends up as the reader
        /// for the last name in _readerList, and stays unchanged when the list is empty.
        /// </summary>
        public void GetBarcodeReaders()
        {
            foreach (var reader in _readerList)
            {
                SelectedReader = GetBarcodeReader(reader.ScannerName);
            }
        }

        /// <summary>
        /// Does nothing for a reader that is already open, so settings are not reapplied to it. The
        /// result is true whether or not the open succeeded; failures are only logged.
        /// </summary>
        public async Task<bool> OpenReader(BarcodeReader barcodeReader)
        {
            if (!barcodeReader.IsReaderOpened)
            {
                // Attempt to open the barcode reader
                var openResult = await barcodeReader.OpenAsync();

                // Set up an event handler to process when a barcode is read
                barcodeReader.BarcodeDataReady -= MBarcodeReader_BarcodeDataReady;
                // Removing before adding keeps exactly one subscription even when the same cached
                // reader is opened again on a later resume. The handler is attached even if the
                // open fails.
                barcodeReader.BarcodeDataReady += MBarcodeReader_BarcodeDataReady;

                //If opening the reader is successful
                if (openResult.Code == BarcodeReader.Result.Codes.SUCCESS || 
                    openResult.Code == BarcodeReader.Result.Codes.READER_ALREADY_OPENED)
                {
                    // Create the barcode symbology dictionary
                    CreateSymbologyDictionary();

                    // Set symbologies on the barcode reader
                    EnableSymbologies(barcodeReader);

                    // EnableSymbologies is async void and not awaited, so this may be logged
                    // before the reader has accepted the settings.
                    LogInfoMessage("InitialiseReader - successfully opened");
                }
                else
                {
                    // Each listed failure code gets its own Information entry and any other code
                    // gets none; every failure also gets the Warn entry below.
                    if (openResult.Code == BarcodeReader.Result.Codes.EXCEPTION)
                    {
                        LogInfoMessage("InitialiseReader - failed to open with BarcodeReaderBase.Result.Codes.EXCEPTION");
                    }
                    else if (openResult.Code == BarcodeReader.Result.Codes.FEATURE_NOT_SUPPORTED)
                    {
                        LogInfoMessage("InitialiseReader - failed to open with BarcodeReaderBase.Result.Codes.FEATURE_NOT_SUPPORTED");
                    }
                    else if (openResult.Code == BarcodeReader.Result.Codes.INTERNAL_ERROR)
                    {
                        LogInfoMessage("InitialiseReader - failed to open with BarcodeReaderBase.Result.Codes.INTERNAL_ERROR");
                    }
                    else if (openResult.Code == BarcodeReader.Result.Codes.INVALID_PARAMETER)
                    {
                        LogInfoMessage("InitialiseReader - failed to open with BarcodeReaderBase.Result.Codes.INVALID_PARAMETER");
                    }
                    else if (openResult.Code == BarcodeReader.Result.Codes.NO_ACTIVE_CONNECTION)
                    {
                        LogInfoMessage("InitialiseReader - failed to open with BarcodeReaderBase.Result.Codes.NO_ACTIVE_CONNECTION");
                    }

                    LogMessage("InitialiseReader - failed to open");
                }
            }

            return true; 
        }

        public async Task<bool> CloseBarcodeScanner(BarcodeReader barcodeReader)
        {
            // Closing a null or unopened reader does nothing; the result is true either way.
            if (barcodeReader != null && barcodeReader.IsReaderOpened)
            {
                await barcodeReader.CloseAsync();

                // Clean up
                barcodeReader.BarcodeDataReady -= MBarcodeReader_BarcodeDataReady;
            }

            return true;
        }

        /// <summary>
        /// A name not yet cached gets a new BarcodeReader created with a null second argument; it
        /// is added to mBarcodeReaders so later calls return the same object.
        /// </summary>
        private BarcodeReader GetBarcodeReader(string readerName)
        {
            BarcodeReader barcodeReader = null;

            if (mBarcodeReaders.ContainsKey(readerName))
            {
                barcodeReader = mBarcodeReaders[readerName];
            }

            if (barcodeReader == null)
            {
                barcodeReader = new BarcodeReader(readerName, null);
                mBarcodeReaders.Add(readerName, barcodeReader);
            }

            return barcodeReader;
        }

        private void MBarcodeReader_BarcodeDataReady(object sender, BarcodeDataArgs e)
        {
            // Re-raises with this scanner as sender and only the data payload, so subscribers
            // cannot tell which reader produced it. With no subscribers, the null-conditional call
            // does nothing.
            BarcodeRead?.Invoke(this, new BarcodeReadEventArgs(e.Data));
        }

        private void CreateSymbologyDictionary()
        {
            // This guard makes the build happen once per initialise pass; Add throws on a
            // duplicate key, so a second build into a filled dictionary would fail part-way.
            if (_settings.Any()) return;

            // Without a configuration manager nothing is added and readers receive an empty
            // dictionary; the next open then tries the build again, because the dictionary is
            // still empty.
            if (_configurationManager != null)
            {
                // A non-empty BarcodeTypes list enables exactly the names found through Contains,
                // and an absent or empty list falls through to the fixed defaults. For example, a
                // list holding QR and EAN13 gives QrCodeEnabled and Ean13Enabled true and every
                // other flag in this branch false.
                if (_configurationManager?.BarcodeTypes != null &&
                    _configurationManager.BarcodeTypes.Any())
                {
                    // Values come from a null-conditional chain as nullable bools; after the check
                    // above they are true or false, boxed into the object dictionary.
                    _settings.Add(SelectedReader.SettingKeys.AztecEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Aztec"));

                    _settings.Add(SelectedReader.SettingKeys.ChinaPostEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("ChinaPost"));

                    _settings.Add(SelectedReader.SettingKeys.CodabarEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Codabar"));

                    _settings.Add(SelectedReader.SettingKeys.CodablockAEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("CodablockA"));

                    // This branch sets CodablockA, GridMatrix and DotCode flags but no CodablockF
                    // or Datamatrix flag; the default branch sets CodablockF and Datamatrix but
                    // not the other three.
                    _settings.Add(SelectedReader.SettingKeys.GridMatrixEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Gridmatrix"));

                    _settings.Add(SelectedReader.SettingKeys.DotCodeEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Dotcode"));

                    _settings.Add(SelectedReader.SettingKeys.Code11Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Code11"));

                    _settings.Add(SelectedReader.SettingKeys.Code128Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Code128"));

                    _settings.Add(SelectedReader.SettingKeys.Code39Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Code39"));

                    _settings.Add(SelectedReader.SettingKeys.Code93Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Code93"));

                    _settings.Add(SelectedReader.SettingKeys.Ean13Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("EAN13"));

                    _settings.Add(SelectedReader.SettingKeys.Ean8Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("EAN8"));

                    _settings.Add(SelectedReader.SettingKeys.Gs1128Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("GS1128"));

                    _settings.Add(SelectedReader.SettingKeys.HanXinEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("HanXin"));

                    _settings.Add(SelectedReader.SettingKeys.Iata25Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Iata2Of5"));

                    _settings.Add(SelectedReader.SettingKeys.Interleaved25Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("I2Of5"));

                    _settings.Add(SelectedReader.SettingKeys.Isbt128Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("ISBT28"));

                    _settings.Add(SelectedReader.SettingKeys.KoreanPostEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("KoreanPost"));

                    _settings.Add(SelectedReader.SettingKeys.Matrix25Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Matrix2Of5"));

                    _settings.Add(SelectedReader.SettingKeys.MaxicodeEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Maxicode"));

                    _settings.Add(SelectedReader.SettingKeys.MicroPdf417Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("MicroPDF417"));

                    _settings.Add(SelectedReader.SettingKeys.MsiEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("MSI"));

                    _settings.Add(SelectedReader.SettingKeys.Pdf417Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("PDF417"));

                    _settings.Add(SelectedReader.SettingKeys.QrCodeEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("QR"));

                    _settings.Add(SelectedReader.SettingKeys.Standard25Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("Std2Of5"));

                    _settings.Add(SelectedReader.SettingKeys.TelepenEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Telepen"));

                    _settings.Add(SelectedReader.SettingKeys.Tlc39Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("TLC39"));

                    _settings.Add(SelectedReader.SettingKeys.TriopticEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("Trioptic"));

                    _settings.Add(SelectedReader.SettingKeys.UpcAEnable,
                        _configurationManager?.BarcodeTypes?.Contains("UPCA"));

                    _settings.Add(SelectedReader.SettingKeys.UpcE1Enabled,
                        _configurationManager?.BarcodeTypes?.Contains("UPCE1"));

                    _settings.Add(SelectedReader.SettingKeys.UpcEEnabled,
                        _configurationManager?.BarcodeTypes?.Contains("UPCE"));
                }
                else
                {
                    // Fixed defaults used when the configuration lists no barcode types; each key
                    // is added once, in keeping with the single-build guard.
                    _settings.Add(SelectedReader.SettingKeys.AztecEnabled, true);
                    _settings.Add(SelectedReader.SettingKeys.ChinaPostEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.CodabarEnabled, true);
                    _settings.Add(SelectedReader.SettingKeys.CodablockFEnabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Code11Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Code128Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Code39Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Code93Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.DatamatrixEnabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Ean13Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Ean8Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Gs1128Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.HanXinEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Iata25Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Interleaved25Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Isbt128Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.KoreanPostEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Matrix25Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.MaxicodeEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.MicroPdf417Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.MsiEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Pdf417Enabled, true);
                    _settings.Add(SelectedReader.SettingKeys.QrCodeEnabled, true);
                    _settings.Add(SelectedReader.SettingKeys.Standard25Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.TelepenEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.Tlc39Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.TriopticEnabled, false);
                    _settings.Add(SelectedReader.SettingKeys.UpcAEnable, true);
                    _settings.Add(SelectedReader.SettingKeys.UpcE1Enabled, false);
                    _settings.Add(SelectedReader.SettingKeys.UpcEEnabled, true);
                }

                #region CodeSettings

                // These shared options are added whichever branch ran, and _configurationManager
                // is non-null here because of the outer check. The notification flags invert
                // config switches: InBuiltScannerBeepOff true gives NotificationGoodReadEnabled
                // false, and DoNotCenterDecode false gives CenterDecodeEnabled true.
                _settings.Add(SelectedReader.SettingKeys.NotificationGoodReadEnabled, !_configurationManager.InBuiltScannerBeepOff);
                _settings.Add(SelectedReader.SettingKeys.CenterDecodeEnabled, !_configurationManager.DoNotCenterDecode);
                _settings.Add(SelectedReader.SettingKeys.NotificationVibrateEnabled, _configurationManager.UseVibrationForScan);

                // Length limits are fixed numbers, the same whichever branch chose the enabled
                // types; they are sent even for symbologies left disabled.
                _settings.Add(SelectedReader.SettingKeys.AztecMaximumLength, 1550);
                _settings.Add(SelectedReader.SettingKeys.AztecMininumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.ChinaPostMaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.ChinaPostMinimumLength, 4);

                // Check digit and mode values come from SelectedReader.SettingValues, so
                // SelectedReader must be non-null here, just as for the keys.
                _settings.Add(SelectedReader.SettingKeys.CodabarCheckDigitMode,
                    SelectedReader.SettingValues.CodabarCheckDigitMode_NoCheck);
                _settings.Add(SelectedReader.SettingKeys.CodabarConcatEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.CodabarMaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.CodabarMinimumLength, 2);
                _settings.Add(SelectedReader.SettingKeys.CodabarStartStopTransmitEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.CodablockFMaximumLength, 2048);
                _settings.Add(SelectedReader.SettingKeys.CodablockFMinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.Code11CheckDigitMode,
                    SelectedReader.SettingValues.Code11CheckDigitMode_DoubleDigitCheck);
                _settings.Add(SelectedReader.SettingKeys.Code11MaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.Code11MinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.Code128ShortMargin, true);
                _settings.Add(SelectedReader.SettingKeys.Code128MaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.Code128MinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.Code39Base32Enabled, false);
                _settings.Add(SelectedReader.SettingKeys.Code39CheckDigitMode,
                    SelectedReader.SettingValues.Code39CheckDigitMode_NoCheck);
                _settings.Add(SelectedReader.SettingKeys.Code39FullAsciiEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Code39MaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.Code39MinimumLength, 1);
                _settings.Add(SelectedReader.SettingKeys.Code39StartStopTransmitEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.Code93MaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.Code93MinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.CombineComposites, false);
                _settings.Add(SelectedReader.SettingKeys.CompositeEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.CompositeMaximumLength, 300);
                _settings.Add(SelectedReader.SettingKeys.CompositeMinimumLength, 1);
                _settings.Add(SelectedReader.SettingKeys.CompositeWithUpcEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.DatamatrixMaximumLength, 1550);
                _settings.Add(SelectedReader.SettingKeys.DatamatrixMinimumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.Ean13AddendaRequiredEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean13AddendaSeparatorEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean13CheckDigitTransmitEnabled, true);
                _settings.Add(SelectedReader.SettingKeys.Ean13FiveCharAddendaEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean13TwoCharAddendaEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.Ean8AddendaRequiredEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean8AddendaSeparatorEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean8CheckDigitTransmitEnabled, true);
                _settings.Add(SelectedReader.SettingKeys.Ean8FiveCharAddendaEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Ean8TwoCharAddendaEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.EanUccEmulationMode,
                    SelectedReader.SettingValues.EanUccEmulationMode_Gs1CodeExpansionOff);

                _settings.Add(SelectedReader.SettingKeys.Gs1128MaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.Gs1128MinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.HanXinMaximumLength, 6000);
                _settings.Add(SelectedReader.SettingKeys.HanXinMinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.Iata25MaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.Iata25MinimumLength, 4);

                _settings.Add(SelectedReader.SettingKeys.Interleaved25CheckDigitMode,
                    SelectedReader.SettingValues.Interleaved25CheckDigitMode_NoCheck);
                _settings.Add(SelectedReader.SettingKeys.Interleaved25MaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.Interleaved25MinimumLength, 0);

                _settings.Add(SelectedReader.SettingKeys.KoreanPostMaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.KoreanPostMinimumLength, 4);

                _settings.Add(SelectedReader.SettingKeys.LinearDamageImprovements, false);

                _settings.Add(SelectedReader.SettingKeys.Matrix25MaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.Matrix25MinimumLength, 4);

                _settings.Add(SelectedReader.SettingKeys.MaxicodeMaximumLength, 150);
                _settings.Add(SelectedReader.SettingKeys.MaxicodeMinimumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.MicroPdf417MaximumLength, 2750);
                _settings.Add(SelectedReader.SettingKeys.MicroPdf417MinimumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.MsiCheckDigitMode,
                    SelectedReader.SettingValues.MsiCheckDigitMode_DoubleMod10Check);
                _settings.Add(SelectedReader.SettingKeys.MsiMaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.MsiMinimumLength, 2);

                _settings.Add(SelectedReader.SettingKeys.Pdf417MaximumLength, 2750);
                _settings.Add(SelectedReader.SettingKeys.Pdf417MinimumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.PlanetCheckDigitTransmitEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.Postal2DMode,
                    SelectedReader.SettingValues.Postal2DMode_Usps);

                _settings.Add(SelectedReader.SettingKeys.PostnetCheckDigitTransmitEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.QrCodeMaximumLength, 3500);
                _settings.Add(SelectedReader.SettingKeys.QrCodeMinimumLength, 1);

                _settings.Add(SelectedReader.SettingKeys.RssEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.RssExpandedEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.RssExpandedMaximumLength, 80);
                _settings.Add(SelectedReader.SettingKeys.RssExpandedMinimumLength, 1);
                _settings.Add(SelectedReader.SettingKeys.RssLimitedEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.Standard25MaximumLength, 48);
                _settings.Add(SelectedReader.SettingKeys.Standard25MinimumLength, 4);

                _settings.Add(SelectedReader.SettingKeys.TelepenMaximumLength, 60);
                _settings.Add(SelectedReader.SettingKeys.TelepenMinimumLength, 1);
                _settings.Add(SelectedReader.SettingKeys.TelepenOldStyleEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.UpcAAddendaRequiredEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcAAddendaSeparatorEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcACheckDigitTransmitEnabled, true);
                _settings.Add(SelectedReader.SettingKeys.UpcACombineCouponCodeModeEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcACouponCodeModeEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcAFiveCharAddendaEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcANumberSystemTransmitEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcATranslateEan13, false);
                _settings.Add(SelectedReader.SettingKeys.UpcATwoCharAddendaEnabled, false);

                _settings.Add(SelectedReader.SettingKeys.UpcEAddendaRequiredEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcEAddendaSeparatorEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcECheckDigitTransmitEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcEExpandToUpcA, false);
                _settings.Add(SelectedReader.SettingKeys.UpcEFiveCharAddendaEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcENumberSystemTransmitEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.UpcETwoCharAddendaEnabled, false);
                _settings.Add(SelectedReader.SettingKeys.VideoReverseEnabled, true);

                #endregion
                // Added last, after the region; a key repeated from anywhere above would make Add
                // throw and abort the build.
                _settings.Add(SelectedReader.SettingKeys.NotificationBadReadEnabled, false);
            }
        }

        /// <summary>
        /// async void: OpenReader cannot await it, so any exception is caught and logged here
        /// instead of reaching the caller.
        /// </summary>
        public async void EnableSymbologies(BarcodeReader barcodeReader)
        {
            try
            {
                // The whole shared dictionary is sent in one call; a null reader is skipped
                // without logging.
                if (barcodeReader != null)
                {
                    // Set the barcode symbologies
                    await barcodeReader.SetAsync(_settings);
                }
            }
            catch (Exception exception)
            {
                // The message and the stack trace go out as two separate Warn entries.
                LogMessage("EnableSymbologies - exception: " + exception.Message);
                LogMessage("EnableSymbologies - exception: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Logs at Warn level; if no ILoggingHandler is registered, the null-conditional call drops
        /// the message.
        /// </summary>
        private void LogMessage(string message)
        {
            ServiceRegistry.RequestService<ILoggingHandler>()
                ?.LogMessage(LoggingLevel.Warn, message, null, false);
        }
        /// <summary>
        /// Same path as LogMessage, but at Information level.
        /// </summary>
        private void LogInfoMessage(string message)
        {
            ServiceRegistry.RequestService<ILoggingHandler>()
                ?.LogMessage(LoggingLevel.Information, message, null, false);
        }
        /// <summary>
        /// Calls to Log are omitted unless the DEBUG symbol is defined where they are made. It
        /// writes straight to the Android log under the tag Fluid and bypasses ILoggingHandler.
        /// </summary>
        [Conditional("DEBUG")]
        private void Log(string message)
        {
            global::Android.Util.Log.Info("Fluid", message);
        }
    }
}
