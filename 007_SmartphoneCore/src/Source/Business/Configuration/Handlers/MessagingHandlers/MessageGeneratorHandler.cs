/*
 * Builds and submits a server message for a form action. It first resolves the target URL from
 * token replacement or an id property. It then copies its configuration onto a new MessageBuilder
 * and awaits BuildMessage. If the returned object carries a BBRES_EXCEPTION entry and
 * FailureHandlers are set, those handlers run in order until one returns something other than
 * Continue. The action reports false only when ReturnFailureResult is set and that chain stopped
 * early; in every other case it reports true.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class MessageGeneratorHandler : SharedActionHandler
    {
        public MessageGeneratorHandler()
        {
            // These are the defaults unless configuration overrides them: poisoned messages go to
            // the queue, and messages carry version 1.
            PoisonMessageHandling = PoisonMessageHandlingOptions.UseQueue;
            MessageVersion = 1;
        }

        public string MessageName { get; set; }
        public string ResultProperty { get; set; }
        public List<IMessagePropertyGenerator> HeaderProperties { get; set; }
        public List<IObjectBuilder> Objects { get; set; }
        public string Url { get; set; }
        public byte MessageVersion { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public string EnvironmentName { get; set; }
        public CommsMessageType MessageType { get; set; }
        public string IdParameter { get; set; }
        public bool AwaitSubmission { get; set; }
        public bool RetrievePropertiesFromCurrentItem { get; set; }
        public bool DoNotEscapeUrlParams { get; set; }
        public bool RequiresWifi { get; set; }
        public string CleanupId { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> CleanUpDataGenerators { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        public bool ReturnFailureResult { get; set; }
        public List<string> ContentTypes { get; set; }
        public string ResponseProperty { get; set; }
        public List<Tuple<string, IPropertyGenerator, bool>> CustomHeaders { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
       {
            var url = Url;
            // Token replacement takes precedence, and IdParameter is used only when no tokens are
            // configured. With neither, Url is used unchanged.
            if (UrlTokens != null && UrlTokens.Any())
            {
                url = MessageHelpers.ReplaceUrlTokens(url, UrlTokens, context, false, !DoNotEscapeUrlParams);
            }
            else if (!string.IsNullOrEmpty(IdParameter))
            {
                // The id is looked up in ContextSource, or in the group's first token when
                // ContextSource is null. If it is not found there, the current token is tried.
                var id = context.GetProperty(IdParameter, ContextSource ?? EvaluationContextSource.GroupFirstToken);
                if (id == null)
                    id = context.GetProperty(IdParameter, EvaluationContextSource.CurrentToken);

                if (id != null)
                {
                    // Unless DoNotEscapeUrlParams is set, the id is percent-encoded; for example
                    // "a b/c" becomes "a%20b%2Fc".
                    id = DoNotEscapeUrlParams ? id.ToString() : Uri.EscapeDataString(id.ToString());
                    // A Url containing "{" is treated as a format string with the id as argument
                    // 0, so "orders/{0}/lines" with id 42 gives "orders/42/lines". Otherwise the
                    // id becomes a final path segment, so "orders" gives "orders/42".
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
             
            // A new builder is created on each call, and it receives the resolved url rather than
            // the raw Url property.
            var messageBuilder = new MessageBuilder();
            messageBuilder.HeaderProperties = HeaderProperties;
            messageBuilder.Objects = Objects;
            messageBuilder.Url = url;
            messageBuilder.MessageType = MessageType;
            messageBuilder.AwaitSubmission = AwaitSubmission;
            messageBuilder.RetrievePropertiesFromCurrentItem = RetrievePropertiesFromCurrentItem;
            messageBuilder.PoisonMessageHandling = PoisonMessageHandling;
            messageBuilder.EnvironmentName = EnvironmentName;
            messageBuilder.Version = MessageVersion;
            messageBuilder.RequiresWifi = RequiresWifi;
            messageBuilder.CleanupId = CleanupId;
            messageBuilder.CleanUpDataGenerators = CleanUpDataGenerators;
            messageBuilder.ContentTypes = ContentTypes;
            messageBuilder.ResponseProperty = ResponseProperty;
            messageBuilder.CustomHeaders = CustomHeaders;
            var returnMessage = await messageBuilder.BuildMessage(context, null, MessageName, ResultProperty);

            // Failure handlers run only when a result came back, the result has a non-null
            // BBRES_EXCEPTION entry, and FailureHandlers is set. A null result skips them.
            if (returnMessage != null && returnMessage["BBRES_EXCEPTION"] != null && FailureHandlers != null)
            {
                // The failure handlers receive this handler's ActionInfo together with the same
                // context.
                var handlerResult = await ProcessHandlers(FailureHandlers, this.ActionInfo, context);
                // Without ReturnFailureResult, the action still reports success even if the
                // failure chain stopped early.
                if (handlerResult != HandlerResults.Continue && ReturnFailureResult)
                    return false;
            }

            return true;
        }


        private JObject _diagnostics;
        public override JObject DiagnosticsObject
        {
            get
            {
                return _diagnostics;
            }
        }

        /// <summary>
        /// Runs the handlers one after another against the same action and context. It returns the
        /// first result other than Continue and skips the remaining handlers. Null or empty input
        /// yields Continue.
        /// </summary>
        private async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers, DynamicFormAction action, EvaluationContext context)
        {
            if (handlers == null)
                return HandlerResults.Continue;

            foreach (var handler in handlers)
            {
                // Each handler takes on this handler's ProfilerRun before it is called.
                handler.SetProfilerRun(this.ProfilerRun);

                var result = await handler.CallHandler(action, context);

                if (result.Result != HandlerResults.Continue)
                    return result.Result;
            }

            return HandlerResults.Continue;
        }
    }
}
