/*
 * Chooses and owns the camera barcode scanner and forwards scan requests to it. SetCurrentScanner
 * maps a ScannerType to a concrete scanner and replaces the live one only when its class differs.
 * Every scanner swap and scan call goes through one lock. Invalidating a type clears the current
 * scanner and marks a scan as outstanding. RunCurrentScanOperation later replays the registered
 * ScanOperation through the form navigator once a scanner type is determined again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Tasks.Scanning
{
    public class AndroidScannerLogic : IScannerLogic
    {
        private readonly MainActivity _mainActivity;
        /// <summary>
        /// Null means not chosen yet; GetCurrentScannerType then resolves it through a handler.
        /// </summary>
        private ScannerType? _currentScannerType;
        private readonly object _lock = new object();
        private ScanOperation _scanOperation;
        /// <summary>
        /// Types marked unusable. Entries are added without duplicates and are never removed by
        /// this class.
        /// </summary>
        private List<ScannerType> _invalid;

        public AndroidScannerLogic(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
            _invalid = new List<ScannerType>();

            // The Google scanner is the starting scanner and is initialized at once.
            lock (_lock)
            {
                CurrentCameraScanner = new GoogleBarcodeScanner(mainActivity);
                CurrentCameraScanner.Initialize();
            }
        }

        public bool IsRugged
        {
            get => AndroidHelper.IsRuggedDevice();
        }

        public string Platform
        {
            get => "Droid";
        }

        public ICameraScanner CurrentCameraScanner { get; set; }

        public void SetCurrentScanner(ScannerType scannerType)
        {
            _currentScannerType = scannerType;
            IConfigurationManager configMgr = ServiceRegistry.RequireService<IConfigurationManager>();
            // Evsanix and ZXing get their own classes, and every other type falls to
            // GoogleBarcodeScanner. Factories are lambdas, so no scanner is built when the current
            // one already matches.
            switch (scannerType)
            {
                case ScannerType.Evsanix:
                    SetScannerIfDifferent(
                        () => new EvsanixCameraScanner(_mainActivity, configMgr.EvsanixSettings));
                    break;
                case ScannerType.ZXing:
                    SetScannerIfDifferent(() => new ZXingCameraScanner(_mainActivity));
                    break;
                default:
                    SetScannerIfDifferent(() => new GoogleBarcodeScanner(_mainActivity));
                    break;
            }
        }

        public async Task<ScannerType> GetCurrentScannerType()
        {
            if (!_currentScannerType.HasValue)
            {
                // set the value if it has not been set
                var dch = new DetermineCurrentScannerHandler();
                EvaluationContext evaluationContext = EvaluationContext.Default();
                await dch.Handle(new DynamicFormAction(ActionType.Custom), evaluationContext);
            }

            // If the handler leaves the type unset, the enum's default value is returned.
            return _currentScannerType.GetValueOrDefault();
        }

        public void ClearCurrentScanner()
        {
            _currentScannerType = null;
        }

        public void InvalidateScannerType(ScannerType st)
        {
            // Marks a scan to be rerun and clears both the type and the scanner. Because a null
            // scanner fails the type test, the next SetCurrentScanner always builds a new
            // instance.
            HasOutstandingScanOperation = true;
            if (!_invalid.Contains(st))
            {
                _invalid.Add(st);
            }

            _currentScannerType = null;
            CurrentCameraScanner = null;
        }

        public bool IsScannerTypeValid(ScannerType st)
        {
            return !_invalid.Contains(st);
        }

        public bool HasOutstandingScanOperation { get; private set; }

        public void RegisterScanOperation(ScanOperation so)
        {
            _scanOperation = so;
        }

        /// <summary>
        /// Requires a prior RegisterScanOperation, since _scanOperation.Type is read directly. It
        /// clears the outstanding flag, makes sure a scanner type is determined, then launches a
        /// single or multiple scan by Type. Any other Type launches nothing.
        /// </summary>
        public async Task RunCurrentScanOperation()
        {
            HasOutstandingScanOperation = false;
            var s = await GetCurrentScannerType();

            IFormNavigator formNav = ServiceRegistry.RequestService<IFormNavigator>();
            switch (_scanOperation.Type)
            {
                case ScanOperationType.Single:
                    await formNav.LaunchSingleScan(_scanOperation.CustomBarcodeTypes, _scanOperation.Validator);
                    break;
                case ScanOperationType.Multiple:
                    await formNav.LaunchMultipleScan(_scanOperation.Validator, _scanOperation.MaxBatchSize,
                        _scanOperation.DisplaySavePrompt, _scanOperation.CustomBarcodeTypes,
                        _scanOperation.Manipulators, _scanOperation.CaptureDuplicates);
                    break;
            }
        }

        /// <summary>
        /// Example: with a GoogleBarcodeScanner active, a ZXing request uninitializes the Google
        /// scanner, then builds and initializes the ZXing one. A repeated ZXing request does
        /// nothing. The lock keeps scan calls from reaching a half-swapped scanner.
        /// </summary>
        private void SetScannerIfDifferent<T>(Func<T> scannerInstance) where T : ICameraScanner
        {
            lock (_lock)
            {
                if (CurrentCameraScanner is not T)
                {
                    CurrentCameraScanner?.Uninitialize();
                    CurrentCameraScanner = scannerInstance();
                    CurrentCameraScanner?.Initialize();
                }
            }
        }

        public void Initialize()
        {
            lock (_lock)
            {
                CurrentCameraScanner?.Initialize();
            }
        }

        public void Uninitialize()
        {
            lock (_lock)
            {
                CurrentCameraScanner?.Uninitialize();
            }
        }

        public Task<List<string>> ScanBarcodes(IValidator barcodeValidator,
            int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulators = null, bool captureDuplicates = false)
        {
            // The lock covers only starting the scan and obtaining its Task, and the scan
            // continues after release. CurrentCameraScanner must be non-null here, which it is not
            // right after InvalidateScannerType.
            lock (_lock)
            {
                return CurrentCameraScanner.ScanBarcodes(barcodeValidator, maxBatchSize, displaySavePrompt,
                    customBarcodeTypes, manipulators, captureDuplicates);
            }
        }

        public Task<string> ScanBarcode(List<string> customBarcodeTypes = null,
            IValidator validator = null)
        {
            lock (_lock)
            {
                return CurrentCameraScanner.ScanBarcode(customBarcodeTypes, validator);
            }
        }

        public Task<Newtonsoft.Json.Linq.JToken> ScanQRCode()
        {
            lock (_lock)
            {
                return CurrentCameraScanner.ScanQRCode();
            }
        }
    }
}
