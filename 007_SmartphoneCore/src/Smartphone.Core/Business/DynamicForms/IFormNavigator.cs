using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// Backend for navigation that will look awfully familiar to those of you that read the 
    /// uncached navigation service that we wrote for the Mobility Platform Payment processing.
    /// </summary>
    public interface IFormNavigator
    {
        void NavigateToPrevious();

        Task<JObject> CaptureCardDetails();

        Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null);

        Task LaunchSingleScan(List<string> customBarcodeTypes, IValidator validator);

        Task<List<string>> ScanBarcodes(IValidator validator, int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulationHandlers = null, bool captureDuplicates = false);

        Task LaunchMultipleScan(IValidator validator, int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulationHandlers = null, bool captureDuplicates = false);

        Task<JToken> ScanQRCode();

        Task<byte[]> GetPhoto(PhotoSettings settings = default(PhotoSettings), string fileName = null, IPropertyGenerator fileNameGenerator = null, string generatedExtension = null);

        Task<byte[]> SelectPhoto(PhotoSettings settings = null);

        Task<byte[]> GetDocumentPhoto(PhotoSettings settings = null);

        void DisplayUrl(string url);

        Task<bool> CanLaunchApp(string appUrl);

        void LaunchApp(string appUrl, bool startAsNewTask);

        /// <summary>
        /// Takes the screenshot and returns to you the bytes
        /// </summary>
        /// <param name="settings">Don't use ImageOutput it doesn't work.</param>
        /// <returns></returns>
        Task<byte[]> TakeScreenshot(PhotoSettings settings);

        Task<bool> MakeCall(string phoneNumber);

        Task<bool> SendDocument(string fileName, string uti, Dictionary<string, string> annotations = null);

        Task<Volume> GetVolume(List<VolumeOption> volumeOptions = null);

        void OpenFile(string path, bool useDocumentsFolder = false);

        void CleanUp();

        void OpenSettings(bool openAppSettings = false);
    }
}
