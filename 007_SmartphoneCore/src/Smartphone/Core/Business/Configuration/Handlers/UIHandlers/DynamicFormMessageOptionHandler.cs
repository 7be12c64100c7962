/*
 * Asks the user to confirm and turns the answer into flow control: only NotificationResult.Ok
 * yields Continue, and any other answer yields Halt. The prompt is skipped with Continue when
 * Condition is set and evaluates false, or when no notification service is registered. Button
 * captions come from OkButtonLabels and CancelButtonLabels when both are non-empty. Otherwise a
 * standard Yes/No or OK/Cancel pair is used, chosen by UseYesNoButtons.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class DynamicFormMessageOptionHandler : DynamicFormActionHandler, IMessagePrompt
    {
        /// <summary>
        /// Label lists start empty, which selects the standard buttons unless configuration fills
        /// both.
        /// </summary>
        public DynamicFormMessageOptionHandler()
        {
            OkButtonLabels = new List<DynamicControlLabel>();
            CancelButtonLabels = new List<DynamicControlLabel>();
        }

        public List<DynamicControlMessage> Messages { get; set; }

        public ICondition Condition { get; set; }

        public List<string> Params { get; set; }

        public bool UseYesNoButtons { get; set; }

        public List<DynamicControlLabel> OkButtonLabels { get; set; }

        public List<DynamicControlLabel> CancelButtonLabels { get; set; }
        
        public VectorTitle VectorTitle { get; set; }

        public SoundType? SoundType { get; set; }

        public bool DisableBackButton { get; set; }

        public bool PlayOnRemoteDevice { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            // A null Condition means the prompt is always shown.
            if (Condition != null && !context.Evaluate(Condition, null, ContextSource))
                return Task.FromResult(new HandlerResult(HandlerResults.Continue));

            INotificationService notification = ServiceRegistry.RequestService<INotificationService>();
            if (notification != null)
            {
                NotificationResult result;
                DynamicControlMessage message = Messages.GetMessage();

                // Params is passed as is; unlike the plain message handler, there is no fallback
                // to the action's Data.
                message.Message = message.Message.FormatParameterMessage(Params, context, ContextSource);
                ISoundManager soundManager = ServiceRegistry.RequestService<ISoundManager>();

                // Custom labels need both lists filled. Labels for OK only, for example, fall
                // through to the standard buttons, and UseYesNoButtons then picks the pair. The
                // sound type sent to the sound manager matches the pair shown.
                if (OkButtonLabels.Any() && CancelButtonLabels.Any())
                {
                    soundManager?.NotifyMessageBox(NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);
                    SetProfilerState(false);
                    result = notification.ShowMessage(message, OkButtonLabels.CurrentLabel(), CancelButtonLabels.CurrentLabel(), VectorTitle, DisableBackButton).Result;
                    SetProfilerState(true);
                }
                else
                {
                    soundManager?.NotifyMessageBox(UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, SoundType, PlayOnRemoteDevice);
                    SetProfilerState(false);
                    result = notification.ShowMessage(message, UseYesNoButtons ? NotificationType.YesNo : NotificationType.OkCancel, VectorTitle, DisableBackButton).Result;
                    SetProfilerState(true);
                }
                    

                // With Yes/No buttons, Continue still depends on the result being equal to Ok.
                if (result != NotificationResult.Ok)
                    return Task.FromResult(new HandlerResult(HandlerResults.Halt));

                return Task.FromResult(new HandlerResult(HandlerResults.Continue));
            }
            
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
