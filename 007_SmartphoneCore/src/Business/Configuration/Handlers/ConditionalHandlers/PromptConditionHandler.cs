/*
 * Always shows a modal prompt and returns OkHandlers when the answer is NotificationResult.Ok, and
 * CancelHandlers for any other answer. The message text comes from Messages, formatted with Params
 * against the context. A sound is signalled before the dialog, and profiling is paused while the
 * call blocks on the dialog task's Result. The answer is kept in _result so Diagnostics can report
 * which list was chosen and how many handlers it holds.
 */
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Device;
using Sound = Smartphone.Core.Device.Sound;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    /// <summary>
    /// A handler to confirm an action with a modal dialog box - they then perform another action depending on whether the returned result is yes (or default) - or no (or whatever)
    /// </summary>
    public class PromptConditionHandler : AggregationHandler, IMessageBox, IMessagePrompt
    {
        public PromptConditionHandler()
        {
            // Empty label lists mean the standard buttons are used unless both lists are filled
            // later.
            OkButtonLabels = new List<DynamicControlLabel>();
            CancelButtonLabels = new List<DynamicControlLabel>();
        }

        public List<DynamicControlMessage> Messages { get; set; }

        public VectorTitle VectorTitle { get; set; }
        public Sound.SoundType? SoundType { get; set; }

        public bool PlayOnRemoteDevice { get; set; }


        public List<string> Params { get; set; }
        public List<IDynamicFormActionHandler> OkHandlers { get; set; }
        public List<IDynamicFormActionHandler> CancelHandlers { get; set; }

        public bool UseYesNoButtons { get; set; }

        public List<DynamicControlLabel> OkButtonLabels { get; set; }
        public List<DynamicControlLabel> CancelButtonLabels { get; set; }

        /// <summary>
        /// Starts as Cancel, so Diagnostics read before any prompt describes the cancel list.
        /// </summary>
        NotificationResult _result = NotificationResult.Cancel;

        public bool DisableBackButton { get; set; }

        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            var notificationService = ServiceRegistry.RequireService<INotificationService>();

            var message = Messages.GetMessage();
            message.Message = message.Message.FormatParameterMessage(Params, context);

            var soundManager = ServiceRegistry.RequestService<Sound.ISoundManager>();
            // Custom button labels apply only when both lists have entries; otherwise
            // UseYesNoButtons chooses between Yes/No and Ok/Cancel.
            if (OkButtonLabels.Any() && CancelButtonLabels.Any())
            {
                soundManager.NotifyMessageBox(NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);

                // Profiling is off only around the blocking dialog call and is switched back on
                // once it returns.
                SetProfilerState(false);

                _result = notificationService.ShowMessage(message, OkButtonLabels.CurrentLabel(), CancelButtonLabels.CurrentLabel(), VectorTitle, DisableBackButton).Result;

                SetProfilerState(true);

            }
            else
            {
                soundManager.NotifyMessageBox(UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);

                SetProfilerState(false);

                // Result blocks the calling thread until the dialog task completes.
                _result = notificationService.ShowMessage(message, UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, VectorTitle, DisableBackButton).Result;

                SetProfilerState(true);
            }

            // Any answer other than Ok selects CancelHandlers, which is null if it was never
            // configured.
            return _result == NotificationResult.Ok ? OkHandlers : CancelHandlers;
        }

        public override string Diagnostics => $"Prompt returned {_result} - returning {(_result == NotificationResult.Ok ? (OkHandlers == null ? 0 : OkHandlers.Count) : (CancelHandlers == null ? 0 : CancelHandlers.Count))} handlers";
    }
}
