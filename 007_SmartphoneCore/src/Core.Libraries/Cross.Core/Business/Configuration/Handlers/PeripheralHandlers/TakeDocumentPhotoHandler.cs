/*
 * Captures a document photo through the registered form navigator and stores it Base64-encoded in
 * the context. When a permission provider exists, camera and storage permissions are asserted
 * first. The shared view model's IsInPhotoProcess flag is raised before the capture and lowered
 * after it. Without a form navigator nothing happens and Continue is returned.
 */
using System;
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Device;

using Serilog;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class TakeDocumentPhotoHandler : DynamicFormActionHandler
    {
        /// <summary>
        ///     Name of the property that is being updated.
        /// </summary>
        public string PropertyName { get; set; }

        public PhotoSettings Settings { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var formNavigator = ServiceRegistry.RequestService<IFormNavigator>();
            if (formNavigator != null)
            {
                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permissionProvider != null)
                {
                    // A refused permission halts before IsInPhotoProcess is set, so the flag is
                    // not left raised on that path.
                    if (!await permissionProvider.AssertPermission(PermissionCode.Camera, true)) return new HandlerResult(HandlerResults.Halt);
                    if (!await permissionProvider.AssertPermission(PermissionCode.Storage, true)) return new HandlerResult(HandlerResults.Halt);
                }
                var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (vm != null)
                {
                    vm.IsInPhotoProcess = true;
                }

                // The default settings are kept on the instance, so later runs of the same handler
                // reuse Dimension1 2400 and Dimension2 1800.
                if (Settings == null)
                {
                    Settings = new PhotoSettings()
                    {
                        Dimension1 = 2400,
                        Dimension2 = 1800
                    };
                }

                var picture = await formNavigator.GetDocumentPhoto(Settings).ConfigureAwait(false);

                // A null or zero-length picture leaves the property unchanged.
                if (picture != null && picture.Length > 0)
                {
                    context.UpdateBag(UpdateSource, PropertyName, Convert.ToBase64String(picture));
                }

                if (vm != null)
                {
                    vm.IsInPhotoProcess = false;
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
