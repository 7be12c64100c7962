/*
 * Reads a phone number from the context and asks the form navigator to dial it. If dialling fails
 * and failure messages are configured, it shows one of them in an OK notification. The action
 * chain always continues, including after a failed call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class MakePhoneCallHandler : DynamicFormActionHandler
	{
		public string PhoneNumberProperty { get; set; }
		public List<DynamicControlMessage> FailureMessages { get; set; }
		public List<string> Params { get; set; }
		public VectorTitle VectorTitle { get; set; }
		public bool DisableBackButton { get; set; }

		public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			IFormNavigator navigator = ServiceRegistry.RequestService<IFormNavigator>();
			if (navigator != null)
			{
				object phoneNumberObject = context.GetProperty(PhoneNumberProperty, ContextSource);
				if (phoneNumberObject != null)
				{
					bool callResult = await navigator.MakeCall(phoneNumberObject.ToString());

					if (!callResult && FailureMessages != null)
					{
						INotificationService notificationService = ServiceRegistry.RequestService<INotificationService>();
						if (notificationService != null)
						{
							DynamicControlMessage message = LocaleHelper.GetMessage(FailureMessages);
							// With Params set, placeholders are filled from context properties in
							// Params order. Otherwise the action's Data fills them, either as a
							// single string or as a list of strings.
							message.Message = Params != null ? message.Message.FormatParameterMessage(Params, context) : message.Message.FormatMessage(action.Data);

							// Profiling is paused while the thread waits for the user to dismiss
							// the message.
							this.SetProfilerState(false);
							var response = notificationService.ShowMessage(message, NotificationType.Ok, VectorTitle, DisableBackButton).Result;
							this.SetProfilerState(true);
						}
					}
				}
			}

			return new HandlerResult(HandlerResults.Continue);
		}
	}
}
