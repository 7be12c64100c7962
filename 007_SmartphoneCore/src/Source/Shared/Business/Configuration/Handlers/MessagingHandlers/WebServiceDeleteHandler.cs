/*
 * Sends a delete request through the server API and returns the success value that SendDelete
 * reports. The URL is built from tokens or an id property, much as in the message generator. An
 * optional context property is serialised to JSON as the request body. Poison handling,
 * environment name and message version are passed through unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class WebServiceDeleteHandler : SharedActionHandler
    {
        public WebServiceDeleteHandler()
        {
            PoisonMessageHandling = PoisonMessageHandlingOptions.UseQueue;
            MessageVersion = 1;
        }

        public string Url { get; set; }
        public string Property { get; set; }
        public string Parameter { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public string EnvironmentName { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }
        public string IdParameter { get; set; }
        public byte MessageVersion { get; set; }
        public bool DoNotEscapeUrlParams { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var platformServices = ServiceRegistry.RequireService<IServerApi>();
            JToken formData = null;
            var url = Url;
            if (UrlTokens != null && UrlTokens.Any())
            {
                url = MessageHelpers.ReplaceUrlTokens(url, UrlTokens, context, false, !DoNotEscapeUrlParams);
            }
            else if (!string.IsNullOrEmpty(IdParameter))
            {
                // Unlike the message generator, this handler reads the id only from ContextSource
                // and does not fall back to the group's first token or the current token.
                var id = context.GetProperty(IdParameter, ContextSource);
                if (id != null)
                {
                    id = DoNotEscapeUrlParams ? id.ToString() : Uri.EscapeDataString(id.ToString());
                    // A "{" in Url makes it a format string for the id. Otherwise the id is
                    // appended as the last path segment, with a "/" added if Url lacks one.
                    if (Url.Contains("{"))
                        url = string.Format(Url, id);
                    else
                    {
                        if (!url.EndsWith("/"))
                            url = url + "/";
                        url = url + id;
                    }
                }
            }

            // The body is optional: with no Property set, or a null value, formData stays null.
            if (!string.IsNullOrEmpty(Property))
            {
                // Any exception while reading or serialising the property is discarded, so the
                // delete is still sent, but without a body.
                try
                {
                    var p = context.GetProperty(Property, ContextSource);
                    if(p != null)
                        formData = JToken.FromObject(p);
                }
                catch (Exception) { }
            }

            // The awaited result of SendDelete becomes this action's result; it is the only way
            // this handler reports failure.
            var success = await platformServices.SendDelete(formData, url, this.PoisonMessageHandling, this.EnvironmentName, this.MessageVersion);

            return success;
        }
    }
}
