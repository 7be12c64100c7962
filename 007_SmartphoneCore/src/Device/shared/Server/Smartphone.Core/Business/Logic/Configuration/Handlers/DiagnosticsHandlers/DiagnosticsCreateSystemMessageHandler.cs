/*
 * Builds a system-message JSON record holding an id, a UTC timestamp, the app, the process and the
 * text. It saves that record through the configuration database and, unless SuppressNotification
 * is set, shows the text as a notification. Run gives callers outside a form pipeline the same
 * path without an evaluation context, which the body never reads.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers
{
    public class DiagnosticsCreateSystemMessageHandler : SharedActionHandler
    {
        public string Identifier { get; set; }
        
        public string AppId { get; set; }
        
        public string ProcessId { get; set; }
        
        public string Message { get; set; }

        /// <summary>
        /// When true, the message is only stored, with no popup; SystemMessageHelper sets this.
        /// </summary>
        public bool SuppressNotification { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var jObject = new JObject();
            jObject.Add("Id", Identifier);
            jObject.Add("Timestamp", DateTime.UtcNow);
            // AppId and ProcessId fall back to empty strings, so filters on AppId compare against
            // a string, while Id and Message are stored as given.
            jObject.Add("AppId", AppId ?? string.Empty);
            jObject.Add("ProcessId", ProcessId ?? string.Empty);
            jObject.Add("Message", Message);

            var cd = ServiceRegistry.RequestService<IConfigurationDatabase>();
            cd.SaveSystemMessage(jObject);

            // The notification uses an empty caption and the same text that was stored.
            if (!SuppressNotification)
            {
                var notificationService = ServiceRegistry.RequestService<INotificationService>();
                notificationService.ShowNotification(new DynamicControlMessage { Caption = string.Empty, Message = Message });
            }
            
            return Task.FromResult(true);
        }

        public void Run()
        {
            // Passes null as the context, which SharedHandlerImpl does not use, and discards the
            // returned task.
            SharedHandlerImpl(null);
        }
    }
}
