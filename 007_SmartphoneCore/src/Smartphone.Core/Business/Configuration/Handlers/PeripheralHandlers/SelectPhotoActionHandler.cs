/*
 * Lets the user pick or take a photo through the form navigator and stores it in a bag property as
 * a base-64 string. Camera and storage permissions are checked first. The shared form view model
 * is flagged as being in the photo process while the selection runs.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class SelectPhotoActionHandler : DynamicFormActionHandler
    {
        public string PropertyName { get; set; }

        public PhotoSettings Settings { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var fn = ServiceRegistry.RequestService<IFormNavigator>();
            if (fn != null)
            {
                var pp = ServiceRegistry.RequestService<IPermissionProvider>();
                // With no permission provider registered, the checks are skipped and selection
                // goes ahead.
                if (pp != null)
                {
                    if (!await pp.AssertPermission(PermissionCode.Camera, true))
                    {
                        return new HandlerResult(HandlerResults.Halt);
                    }
                    // Camera permission is asked first. Refusing either permission returns Halt
                    // before the view model flag is set.
                    if (!await pp.AssertPermission(PermissionCode.Storage, true))
                    {
                        return new HandlerResult(HandlerResults.Halt);
                    }
                }

                // Set the PhotoProcess flag so that any system messages are suppressed until we return
                // to the form.
                var vm = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (vm != null)
                {
                    vm.IsInPhotoProcess = true;
                }

                if (Settings == null)
                {
                    // The default is written back to Settings, so later runs of this handler reuse
                    // 800 by 600.
                    Settings = new PhotoSettings { Dimension1 = 800, Dimension2 = 600 };
                }
                var result = await fn.SelectPhoto(Settings);

                // A null or empty result leaves the property unchanged.
                if (!string.IsNullOrEmpty(PropertyName) && result != null && result.Length > 0)
                {
                    // The value is stored in the bag as a base-64 encoded string so it can be stuffed into a JSON object if necessary.
                    context.UpdateBag(UpdateSource, PropertyName, Convert.ToBase64String(result), false, false);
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
