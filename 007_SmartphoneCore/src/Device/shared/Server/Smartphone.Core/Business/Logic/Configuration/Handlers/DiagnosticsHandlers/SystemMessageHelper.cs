/*
 * Gives code paths a one-call way to record or clear system messages by building the diagnostics
 * handlers in code and running them through Handle with a synthetic PageLoad action.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
	public static class SystemMessageHelper
	{
		/// <summary>
		/// Each call stores a new record with its own GUID, with the notification turned off.
		/// </summary>
		public static async Task CreateSystemMessage(EvaluationContext context, string appName, string processName, string status)
		{
			var handler = new DiagnosticsCreateSystemMessageHandler();
		    handler.Identifier = Guid.NewGuid().ToString();
            handler.AppId = appName;
            handler.ProcessId = processName;
            handler.Message = status;
            handler.SuppressNotification = true;
            // The action is awaited, so the message has been handled by the time this task
            // completes.
            await handler.Handle(new DynamicFormAction(ActionType.PageLoad), context);
		}

        /// <summary>
        /// Purges every stored system message, whatever its app.
        /// </summary>
        public static async Task ClearSystemMessages(EvaluationContext context)
		{
			var handler = new DiagnosticsPurgeSystemMessagesHandler();
			await handler.Handle(new DynamicFormAction(ActionType.PageLoad), context);
        }
    }
}
