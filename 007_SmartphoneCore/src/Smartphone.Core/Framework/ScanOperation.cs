/*
 * Describes a barcode scan request for callers to configure. One constructor sets up a single scan
 * with optional barcode types and a validator. The other sets up a multiple scan with batch size,
 * save prompt, handlers and duplicate capture, and each marks Type accordingly.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Framework
{
    public class ScanOperation
    {
        /// <summary>
        /// With this constructor, MaxBatchSize stays 0 and the other multiple-scan settings stay
        /// false or null.
        /// </summary>
        public ScanOperation(List<string> customBarcodesTypes = null, IValidator validator = null)
        {
            CustomBarcodeTypes = customBarcodesTypes;
            Validator = validator;
            Type = ScanOperationType.Scan;
        }

        /// <summary>
        /// Called with only a validator, this gives a batch size of 10, no save prompt and
        /// duplicates not captured.
        /// </summary>
        public ScanOperation(IValidator validator, int maxBatchSize = 10, bool displaySavePrompt = false,
            List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulators = null, bool captureDuplicates = false)
        {
            Validator = validator;
            MaxBatchSize = maxBatchSize;
            DisplaySavePrompt = displaySavePrompt;
            CustomBarcodeTypes = customBarcodeTypes;
            Manipulators = manipulators;
            CaptureDuplicates = captureDuplicates;
            Type = ScanOperationType.ScanMultiple;
        }

        public ScanOperationType Type { get; set; }

        public List<string> CustomBarcodeTypes { get; set; }

        public IValidator Validator { get; set; }

        public int MaxBatchSize { get; set; }

        public bool DisplaySavePrompt { get; set; }

        public List<IDynamicFormActionHandler> Manipulators { get; set; }

        public bool CaptureDuplicates { get; set; }
    }
}
