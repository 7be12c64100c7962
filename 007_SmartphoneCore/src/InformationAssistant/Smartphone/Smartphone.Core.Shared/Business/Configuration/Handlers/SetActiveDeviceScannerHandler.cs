using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    /// <summary>
    /// <para>
    /// Action handler that can set the active device scanner by calling on the scanner provider in the service registry
    /// </para>
    /// </summary>
    public class SetActiveDeviceScannerHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the value that determines if the back button should be disabled
        /// after setting the desired form state.
        /// </summary>
        /// <remarks>
        /// Note that if a back button cannot be hidden on the current device, this parameter
        /// will be ignored.
        /// </remarks>
        public bool DisableBackButton { get; set; }

        /// <summary>
        /// Handles the setting of the active device scanner.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="context">The action evaluation context.</param>
        /// <returns>Always returns true.</returns>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // When no scanner provider is registered the handler does nothing and still lets the
            // chain continue.
            IMultipleScannerProvider multipleScannerProvider = ServiceRegistry.RequestService<IMultipleScannerProvider>();

            // Only object-shaped action data is used. Null data or any other JSON shape skips the
            // selection.
            Newtonsoft.Json.Linq.JObject data = action.Data as JObject;
            if (data != null && multipleScannerProvider != null)
            {
                // The data's properties are mapped onto ScannerDetails by name.
                ScannerDetails scannerDetails = data.ToObject<ScannerDetails>();

                ScannerOperationResult result = multipleScannerProvider.SetSelected(scannerDetails);
                // A failure is shown only when it carries at least one error message. A failure
                // with no messages passes silently.
                if (!result.Success && result.ErrorMessages.Any())
                {
                    INotificationService notificationService = ServiceRegistry.RequestService<INotificationService>();

                    // The profiler run state is switched off while the message is shown and
                    // switched back on after ShowMessage returns.
                    SetProfilerState(false);
                    notificationService.ShowMessage(result.ErrorMessages.GetMessage(), 
                                                    NotificationType.Ok,
                                                    (VectorTitle)null,
                                                    DisableBackButton);
                    SetProfilerState(true);
                }
            }

            // The chain always continues, whether the selection succeeded or not.
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
