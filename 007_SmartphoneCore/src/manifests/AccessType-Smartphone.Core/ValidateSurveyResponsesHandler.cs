/*
 * Checks the current page's controls against their validators before the form moves on. The first
 * control whose bag value fails validation triggers a localized message naming that control, an
 * optional sound and a notification the handler waits on, after which it returns Halt. With no
 * current page, or when every validator passes, it returns Continue.
 */
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;

namespace Smartphone.Core.Business.Configuration.Handlers.SurveyHandlers
{
    public class ValidateSurveyResponsesHandler : DynamicFormActionHandler
    {
        public List<DynamicControlMessage> Messages { get; set; }

        public VectorTitle VectorTitle { get; set; }

        public SoundType? SoundType { get; set; }

        public bool DisableBackButton { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if (context.CurrentProcess.CurrentPage == null)
                return Task.FromResult(new HandlerResult(HandlerResults.Continue));

            foreach (var control in context.CurrentProcess.CurrentPage.Controls)
            {
                if (control.Metadata != null && control.Metadata.Validator != null)
                {
                    // The value checked is the bag entry named by the control's MetadataProperty;
                    // controls without metadata or a validator are skipped.
                    var response = context.CurrentProcess.PropertyBag[control.MetadataProperty];
                    var result = control.Metadata.Validator.Evaluate(response);
                    if (!result)
                    {
                        // The message is picked from Messages with a null second argument, then
                        // its text is formatted with the control's CustomDescription.
                        var message = LocaleHelper.GetMessage(Messages, null);
                        message.Message = MessageHelpers.FormatMessage(message.Message, control.CustomDescription);

                        var soundManager = ServiceRegistry.RequestService<ISoundManager>();
                        // Sound plays only if a sound manager is registered.
                        soundManager?.NotifyMessageBox(NotificationType.Ok, SoundType, PlayOnRemoteDevice);

                        var notifyService = ServiceRegistry.RequestService<INotificationService>();

                        SetProfilerState(false);
                        // Result blocks until the notification task finishes, with the profiler
                        // state switched off before the call and back on afterwards.
                        _ = notifyService
                            .ShowMessage(message, NotificationType.Ok, VectorTitle, DisableBackButton).Result;
                        SetProfilerState(true);

                        return Task.FromResult(new HandlerResult(HandlerResults.Halt));
                    }
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
