/*
 * Takes a photo through the registered form navigator and, when PropertyName is set, puts the
 * image Base64-encoded into the context. It uses the same sequence as the document photo handler:
 * permission checks, the IsInPhotoProcess flag around the capture, and default settings when none
 * are given, here with smaller dimensions.
 */
using System;
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Device;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

using Serilog;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class TakePhotoActionHandler : DynamicFormActionHandler
    {
        /// <summary>
        ///     Name of the property that is being updated.
        /// </summary>
        public string PropertyName { get; set; }

        public PhotoSettings Settings { get; set; }

        /// <summary>
        /// SavePhotoName, FileNameGenerator and GeneratedExtension are passed unchanged to
        /// GetPhoto, which decides how to use them.
        /// </summary>
        public string SavePhotoName { get; set; }

        public IPropertyGenerator FileNameGenerator { get; set; }

        public string GeneratedExtension { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var formNavigator = ServiceRegistry.RequestService<IFormNavigator>();
            if (formNavigator != null)
            {
                var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permissionProvider != null)
                {
                    // A refused permission halts before the photo flag is raised.
                    if (!await permissionProvider.AssertPermission(PermissionCode.Camera, true)) return new HandlerResult(HandlerResults.Halt);
                    if (!await permissionProvider.AssertPermission(PermissionCode.Storage, true)) return new HandlerResult(HandlerResults.Halt);
                }
                var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (vm != null)
                {
                    vm.IsInPhotoProcess = true;
                }
                
                // The default Dimension1 800 and Dimension2 600 are kept on the instance for later
                // runs.
                if (Settings == null)
                {
                    Settings = new PhotoSettings()
                    {
                        Dimension1 = 800,
                        Dimension2 = 600
                    };
                }

                var picture = await formNavigator.GetPhoto(Settings, SavePhotoName, FileNameGenerator, GeneratedExtension).ConfigureAwait(false);

                // An empty PropertyName still lets the photo be taken but writes nothing to the
                // context. A null or zero-length picture is also skipped.
                if (!string.IsNullOrEmpty(PropertyName) && picture != null && picture.Length > 0)
                {
                    context.UpdateBag(UpdateSource, PropertyName, Convert.ToBase64String(picture));
                }

                if (vm != null)
                {
                    vm.IsInPhotoProcess = false;
                }
            }

            // Continue is returned whether or not a picture was taken or a navigator was
            // registered.
            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
