/*
 * Validates a scanned barcode and turns a failure into Halt. The barcode is first checked with
 * Validator. For GS1 codes, RequiredAIs must then be satisfied, after which AIMapping copies AI
 * values into bag properties. Any failure runs HandleFailure, which combines global configuration
 * with this handler's settings to play a sound, vibrate, log, show an error and clear
 * BarcodeProperty. The false result then reaches GetResult.
 */
using Serilog;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanActionValidateBarcodeHandler : ScanActionHandler
    {
        public IValidator Validator { get; set; }

        public List<DynamicControlMessage> ErrorMessages { get; set; }

        public bool PlayFailureSoundOnInvalidBarcode { get; set; }

        public SoundType? FailureSoundType { get; set; }

        /// <summary>
        /// Alternative requirement sets: the barcode passes if every (AI, validator) pair in at
        /// least one inner array holds.
        /// </summary>
        public Tuple<string, IValidator>[][] RequiredAIs { get; set; }

        public bool DisplayFailureAsNotification { get; set; }

        public List<Tuple<string, string>> AIMapping { get; set; }  // AI, Property

        public bool ReParseGS1Barcode { get; set; }

        public VectorTitle VectorTitle { get; set; }

        public bool DisableBackButton { get; set; }

        public HapticFeedbackStyle ErrorVibrateStyle { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override HandlerResult GetResult(bool success)
        {
            // Failure maps to Halt, whereas the base class always returns Continue.
            if (!success)
            {
                return new HandlerResult(HandlerResults.Halt);
            }

            return new HandlerResult(HandlerResults.Continue);
        }

        protected override async Task<bool> ProcessBarcodeScan(BarcodeData barcode, EvaluationContext context)
        {
            if (Validator != null && !Validator.Evaluate(barcode.Barcode))
            {
                await HandleFailure(context, barcode.Barcode);
                return false;
            }

            if (LogAreaHelper.ShouldLog(LogAreas.Barcoding))
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, "Barcoding: Successfully validated barcode {0}", new[] { barcode.Barcode });
            }

            if (barcode.IsGS1Barcode)
            {
                if (ReParseGS1Barcode)
                {
                    barcode = new BarcodeData(barcode.RawBarcode);

                    // If the raw code no longer parses as GS1, the scan is accepted without
                    // checking RequiredAIs or applying AIMapping.
                    if (!barcode.IsGS1Barcode)
                    {
                        return true;
                    }
                }

                // Example: with [[("01", null), ("17", v)], [("02", null)]], a barcode passes if
                // it has AI 01 plus an AI 17 value accepted by v, or if it has AI 02. An empty
                // outer array always fails and an empty inner array always passes. Non-GS1
                // barcodes skip this check entirely.
                if (RequiredAIs != null && !RequiredAIs.Any(ri => ri.All(ai => ValidateAI(barcode, ai))))
                {
                    await HandleFailure(context, barcode.Barcode);
                    return false;
                }

                if (AIMapping != null)
                {
                    foreach (var map in AIMapping)
                    {
                        string aiValue = null;
                        if (barcode.GS1AIs.TryGetValue(map.Item1, out aiValue))
                        {
                            context.UpdateBag(UpdateSource, map.Item2, aiValue, false, false);
                        }
                    }
                }
            }

            return true;
        }

        private static bool ValidateAI(BarcodeData barcode, Tuple<string, IValidator> ai)
        {
            string barcodeValue;
            // A missing AI fails the requirement. A null validator accepts any value that is
            // present.
            if (!barcode.GS1AIs.TryGetValue(ai.Item1, out barcodeValue))
            {
                return false;
            }

            if (ai.Item2 != null && !ai.Item2.Evaluate(barcodeValue))
            {
                return false;
            }

            return true;
        }

        private async Task HandleFailure(EvaluationContext context, string barcode)
        {
            var displayAsNotification = false;

            // Look for global/default settings
            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Without a configuration manager there is no global sound, notification or vibration
            // setting.
            var playErrorSound = configManager?.PlayBarcodeErrorSound ?? false;
            displayAsNotification = DisplayFailureAsNotification || (configManager?.DisplayBarcodeFailureAsNotification ?? false);
            var errorSound = configManager?.BarcodeFailureSound;

            // Error sound unique to this handler overrides the default.
            if (playErrorSound || PlayFailureSoundOnInvalidBarcode)
            {
                var soundManager = ServiceRegistry.RequestService<ISoundManager>();
                // The handler's FailureSoundType wins, then the configured BarcodeFailureSound,
                // then ScanFailure. PlayOnRemoteDevice is passed through to the sound manager.
                soundManager?.PlaySound(FailureSoundType ?? errorSound ?? SoundType.ScanFailure, PlayOnRemoteDevice);
            }

            // Only global configuration enables vibration; the handler supplies just the style.
            if (configManager?.VibrateBarcodeError ?? false)
            {
                ServiceRegistry.RequestService<IHapticProvider>()?.PlayDoubleHaptic(ErrorVibrateStyle);
            }

            if (LogAreaHelper.ShouldLog(LogAreas.Barcoding))
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Information, "Barcoding: Failed to validate barcode {0}", new[] { barcode });
            }

            if (ErrorMessages != null && ErrorMessages.Any())
            {
                var errorMessage = LocaleHelper.GetMessage(ErrorMessages);

                var notificationService = ServiceRegistry.RequestService<INotificationService>();
                if (notificationService != null)
                {
                    // A notification is shown without waiting. The message dialog is awaited, with
                    // profiling paused until it is dismissed.
                    if (displayAsNotification)
                    {
                        notificationService.ShowNotification(errorMessage, null);
                    }
                    else
                    {
                        SetProfilerState(false);
                        await notificationService.ShowMessage(errorMessage, NotificationType.Ok, VectorTitle, DisableBackButton);
                        SetProfilerState(true);
                    }
                }
            }

            if (!string.IsNullOrEmpty(BarcodeProperty))    // Reset temp property
            {
                // Clears the barcode that the base Handle wrote into BarcodeProperty before
                // validation, so a rejected code does not stay in the bag.
                context.UpdateBag(UpdateSource, BarcodeProperty, string.Empty, false, false);
            }
        }
    }
}
