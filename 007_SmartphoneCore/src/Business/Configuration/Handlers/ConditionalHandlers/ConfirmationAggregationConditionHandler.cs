/*
 * Shows a modal confirmation dialog and returns the configured handler list only if the answer is
 * NotificationResult.Ok. When a condition is set and evaluates false, no dialog is shown and the
 * list is returned directly. The message text is taken from Messages and filled with Params
 * against the context. A sound is signalled, and then the call blocks on the notification
 * service's task while profiling is paused. Custom button labels are used only when both label
 * lists have entries; otherwise UseYesNoButtons picks between Yes/No and Ok/Cancel buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Device;
using Sound = Smartphone.Core.Device.Sound;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to confirm an action with a modal dialog box - they then perform another action depending on whether the returned result is yes (or default) - or no (or whatever)
    /// </summary>
    public class ConfirmationAggregationConditionHandler : AggregationHandler, IMessageBox, IMessagePrompt
    {
        /// <summary>
        /// Both label lists start empty, so the Any checks in GetHandlers select the standard
        /// buttons unless both lists are filled.
        /// </summary>
        public ConfirmationAggregationConditionHandler()
        {
            OkButtonLabels = new List<DynamicControlLabel>();
            CancelButtonLabels = new List<DynamicControlLabel>();
        }

        public ICondition Condition { get; set; }

        public VectorTitle VectorTitle { get; set; }
        public Sound.SoundType? SoundType { get; set; }

        public bool PlayOnRemoteDevice { get; set; }
        public List<DynamicControlMessage> Messages { get; set; }


        public List<string> Params { get; set; }

        public bool UseYesNoButtons { get; set; }

        public List<IDynamicFormActionHandler> Handlers { get; set; }

        public List<DynamicControlLabel> OkButtonLabels { get; set; }
        public List<DynamicControlLabel> CancelButtonLabels { get; set; }

        public bool DisableBackButton { get; set; }

        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            // A null Condition always leads to the dialog; a false Condition skips it and falls
            // through to the unconfirmed return at the end.
            if (Condition == null || context.Evaluate(Condition, null, source))
            {
                var notificationService = ServiceRegistry.RequireService<INotificationService>();

                var message = Messages.GetMessage();
                message.Message = message.Message.FormatParameterMessage(Params, context);

                var soundManager = ServiceRegistry.RequestService<Sound.ISoundManager>();
                NotificationResult result;
                // Custom labels need entries in both lists; if either list is empty, the standard
                // button set is used instead.
                if (OkButtonLabels.Any() && CancelButtonLabels.Any())
                {
                    soundManager.NotifyMessageBox(NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);

                    // Profiling is paused only for the span of the blocking dialog call and
                    // resumed straight after it.
                    SetProfilerState(false);

                    result = notificationService.ShowMessage(message, OkButtonLabels.CurrentLabel(), CancelButtonLabels.CurrentLabel(), VectorTitle, DisableBackButton).Result;

                    SetProfilerState(true);

                }
                else
                {
                    soundManager.NotifyMessageBox(UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);

                    SetProfilerState(false);

                    result = notificationService.ShowMessage(message, UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, VectorTitle, DisableBackButton).Result;

                    SetProfilerState(true);
                }

                // Any answer other than Ok returns null instead of the list, so the caller
                // receives no handlers from this prompt.
                if (result != NotificationResult.Ok)
                {
                    return null;
                }

                return Handlers;
            }
            // Reached only when a non-null Condition evaluated false: the handlers are returned
            // without asking.
            return Handlers;
        }
    }
}
