/*
 * Contract for camera barcode scanning. It has setup and teardown calls, Initialize and
 * Uninitialize, and three scan calls. ScanBarcodes yields a list of strings, ScanBarcode one
 * string and ScanQRCode a JToken. IScannerLogic holds the active instance in CurrentCameraScanner.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Validators;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;

namespace Smartphone.Core.Framework
{
    public interface ICameraScanner
    {
        void Initialize();
        void Uninitialize();
        /// <summary>
        /// Optional inputs default to a batch size of 10, no save prompt, null type and manipulator
        /// lists, and captureDuplicates false.
        /// </summary>
        Task<List<string>> ScanBarcodes(
             IValidator barcodeValidator,
             int maxBatchSize = 10,
             bool displaySavePrompt = false,
             List<string> customBarcodeTypes = null,
             List<IDynamicFormActionHandler> manipulators = null,
             bool captureDuplicates = false);
        Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null);
        Task<JToken> ScanQRCode();
    }
}
