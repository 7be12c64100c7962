/*
 * Sends one message to a web service and routes the outcome to follow-on handlers. The target URL
 * comes from Url, filled in from UrlTokens or an ID parameter, and the body comes from a context
 * property or a MessageBuilder. With a BaseUrl the request goes straight through a REST client,
 * optionally authenticated; without it, the message goes through IServerApi.PostData. The status
 * code and, on success, the response are written to the context bag. Then SuccessHandlers or
 * FailureHandlers run in order, and the handler reports true only while the chain result is
 * Continue.
 */
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Smartphone.Core.Business.Configuration.Actions;
    using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
    using Smartphone.Core.Business.DynamicForms;
    using Smartphone.Core.Framework;
    using Smartphone.Core.Framework.RestClient;
    using Smartphone.Core.SAL;
    using Newtonsoft.Json.Linq;
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

    public class WebServiceSubmitDataHandler : SharedActionHandler
    {
        public WebServiceSubmitDataHandler()
        {
            // Defaults: poison messages go to the queue, message version 1 and HTTP POST.
            PoisonMessageHandling = PoisonMessageHandlingOptions.UseQueue;
            MessageVersion = 1;
            MessageType = CommsMessageType.Post;
        }

        public string BaseUrl { get; set; }
        public string Url { get; set; }
        public string Property { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public string EnvironmentName { get; set; }
        public CommsMessageType MessageType { get; set; }
        public ICustomWebServiceAuthenticator Authenticator { get; set; }
        public byte MessageVersion { get; set; }
        public string IdParameter { get; set; }
        public string ResultProperty { get; set; }
        public string ResultPath { get; set; }
        public bool ResultIsJObject { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }
        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        public bool RunFailedHandlersIfNothingReturned { get; set; }
        public MessageBuilder MessageBuilder { get; set; }
        public bool NoAuthorization { get; set; }
        public bool UseFailureResultAsActionData { get; set; }
        public bool DoNotEscapeUrlParams { get; set; }
        public bool NoCompression { get; set; }
        public string CustomAcceptType { get; set; }
        public string StatusCodeProperty { get; set; }
        public MultiPartInfo MultiPartInfo { get; set; }
        public bool SuppressDefaultMediaType { get; set; }
        public string ContentType { get; set; }
        public List<Tuple<string, string>> CustomHeaders { get; set; }


        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sapi = ServiceRegistry.RequireService<IServerApi>();
            IRestClient client = null;


            // The authenticator is given BaseUrl and awaited before the client is created, so
            // authentication completes before AddAuth is applied to the request. The client exists
            // only in this branch, which matches the BaseUrl check before sending.
            if (!string.IsNullOrEmpty(BaseUrl))
            {
                if (Authenticator != null)
                {
                    Authenticator.BaseUrl = BaseUrl;

                    await Authenticator.Authenticate(context.CurrentProcess);
                }

                client = ServiceRegistry.RequireService<IRestClientFactory>().Create(BaseUrl);
            }
            var url = Url;

            if (UrlTokens != null && UrlTokens.Any())
            {
                // Substituted values are escaped unless DoNotEscapeUrlParams is set.
                url = MessageHelpers.ReplaceUrlTokens(url, UrlTokens, context, false, !DoNotEscapeUrlParams);
            }
            else if (!string.IsNullOrEmpty(IdParameter)) // a UrlTokens List overrides supplying the ID Parameter
            {
                var itemIdObj = context.GetProperty(IdParameter, ContextSource);
                if (itemIdObj != null)
                {
                    // With escaping, an id of "a b" becomes "a%20b". A null id leaves the URL
                    // unchanged.
                    itemIdObj = DoNotEscapeUrlParams ? itemIdObj.ToString() : Uri.EscapeDataString(itemIdObj.ToString());
                    // A placeholder form fills {0}: Url "orders/{0}/lines" with id 42 gives
                    // "orders/42/lines". Otherwise the id is appended after a slash, so "orders"
                    // gives "orders/42".
                    if (Url.Contains("{"))
                    {
                        url = string.Format(Url, itemIdObj);
                    }
                    else
                    {
                        if (!url.EndsWith("/"))
                        {
                            url += "/";
                        }

                        url += itemIdObj;
                    }
                }
            }


            // We got the URL sorted now, let's get the message
            JToken msg = null;


            // Property wins over MessageBuilder, and its value is converted with
            // JToken.FromObject. When neither is set, or the property is missing, the body is
            // null.
            if (!string.IsNullOrEmpty(Property))
            {
                var element = context.GetProperty(Property, ContextSource);

                msg = element != null ? JToken.FromObject(element) : null;
            }
            else if (MessageBuilder != null)
            {
                MessageBuilder.Url = null;

                msg = await MessageBuilder.BuildMessage(context);
            }


            IRestResponse response;


            if (!string.IsNullOrEmpty(BaseUrl))
            {
                // The HTTP method comes from MessageType, and the request starts with a JSON
                // content type.
                var req = new RestRequest(url, MessageType.ToHttpMethod(), "application/json") { NoCompression = NoCompression, SuppressDefaultMediaType = SuppressDefaultMediaType };

                if (!string.IsNullOrEmpty(ContentType))
                {
                    // ContentType overrides the JSON default, but a MultiPartInfo set below
                    // replaces it again.
                    req.ContentType = ContentType;
                }


                if (!string.IsNullOrEmpty(CustomAcceptType))
                {
                    req.SetCustomAcceptType(CustomAcceptType);
                }

                if (MultiPartInfo != null)
                {
                    req.MultipartContent = true;
                    req.MultipartContentName = MultiPartInfo.MultipartContentName;
                    req.ContentType = MultiPartInfo.MultipartContentType;
                    req.MultipartHeaderName = MultiPartInfo.MultipartHeaderName;
                    // The file name is optional. The multipart header is built from the context by
                    // the MultiPartInfo's own builder.
                    var fileNameObj = context.GetProperty(MultiPartInfo.MultipartFileNameProperty, ContextSource);

                    if (fileNameObj != null)
                    {
                        req.MultipartFileName = fileNameObj.ToString();
                    }

                    req.MultipartHeader = await MultiPartInfo.MultipartHeaderBuilder.BuildMessage(context);
                }

                if (CustomHeaders != null)
                {
                    foreach (var item in CustomHeaders)
                    {
                        req.AddHeader(item.Item1, item.Item2);
                    }
                }

                req.Content = msg.SerializeToJsonString();

                if (Authenticator != null)
                {
                    // Authentication is added last, after headers and content are set, just before
                    // sending.
                    Authenticator.AddAuth(req, context.CurrentProcess);
                }


                response = await client.ExecuteAsync(req);
            }
            else
            {
                // Without a BaseUrl the server API sends the message, applying the poison-message,
                // environment, version, authorization, method and multipart settings.
                response = await sapi.PostData(msg, url, PoisonMessageHandling, EnvironmentName, MessageVersion, NoAuthorization, MessageType, MultiPartInfo);
            }


            if (!string.IsNullOrEmpty(StatusCodeProperty))
            {
                // Stored in its string form for both success and failure, before the result is
                // examined.
                context.UpdateBag(UpdateSource, StatusCodeProperty, response.StatusCode.ToString());
            }


            if (response.IsSuccess())
            {
                // transform records whether the response produced a usable result. It stays false
                // when ResultProperty or the content is empty.
                var transform = false;

                if (!string.IsNullOrEmpty(ResultProperty) && !string.IsNullOrEmpty(response.Content))
                {
                    if (!string.IsNullOrEmpty(ResultPath))
                    {
                        // With ResultPath, the content is parsed and only the selected token is
                        // stored. If the path matches nothing, the bag is left untouched.
                        var temp = response.Content.ParseJTokenIgnoreLineInfo();
                        if (temp != null)
                        {
                            var resultToken = temp.SelectToken(ResultPath);
                            if (resultToken != null)
                            {
                                transform = true;
                                context.UpdateBag(UpdateSource, ResultProperty, resultToken);
                            }
                        }
                    }
                    else if (ResultIsJObject)
                    {
                        // The parsed token is stored even when empty, but an empty JSON array,
                        // like null, counts as nothing returned.
                        var result = response.Content.ParseJTokenIgnoreLineInfo();
                        transform = result != null;
                        if (result is JArray array && array.Count == 0)
                        {
                            transform = false;
                        }
                        context.UpdateBag(UpdateSource, ResultProperty, result);
                    }
                    else
                    {
                        // Let's set the string
                        if (!string.IsNullOrEmpty(response.Content))
                        {
                            transform = true;
                        }
                        context.UpdateBag(UpdateSource, ResultProperty, response.Content);
                    }
                }

                // Even after an HTTP success, the failure handlers run instead of the success
                // handlers when nothing usable came back and RunFailedHandlersIfNothingReturned is
                // set.
                if (!transform && RunFailedHandlersIfNothingReturned)
                {
                    SpecificResult = await ProcessHandlers(FailureHandlers, ActionInfo, context);
                }
                else
                {
                    SpecificResult = await ProcessHandlers(SuccessHandlers, ActionInfo, context);
                }

                // SpecificResult keeps the chain's result, and the method returns true only for
                // Continue.
                return SpecificResult == HandlerResults.Continue;
            }


            // On failure, ActionInfo.Data is replaced with an object holding StatusCode and
            // ResponseMessage, so the failure handlers can read the error.
            if (UseFailureResultAsActionData)
            {
                var actionData = new JObject();
                actionData["StatusCode"] = JToken.FromObject(response.StatusCode);

                string msgToAdd = response.Content;

                if (response.Content != null && response.Content.Contains("ValidationErrors")) // Let's get rid of some of the clutter
                {
                    // Only the first validation message is kept. Example:
                    // {"ValidationErrors":{"Name":["Required"]}} steps to property Name, then its
                    // array, then "Required".
                    var validationResult = JToken.Parse(response.Content);

                    var converted = validationResult.SelectToken("$.ValidationErrors");
                    var firstError = converted?.FirstOrDefault()?.FirstOrDefault()?.FirstOrDefault();
                    if (firstError != null)
                    {
                        msgToAdd = firstError.Value<string>();
                    }

                }

                // The response body, or the extracted validation message, is preferred. The reason
                // phrase is used only when the body is null.
                if (msgToAdd != null)
                {
                    actionData["ResponseMessage"] = JToken.FromObject(msgToAdd);
                }
                else if (response.ResponseMessage != null)
                {
                    actionData["ResponseMessage"] = JToken.FromObject(response.ResponseMessage.ReasonPhrase);
                }

                if (ActionInfo != null)
                {
                    ActionInfo.Data = actionData;
                }
            }

            // When FailureHandlers is null, HaltOnFail makes the result ExitReturn and the method
            // returns false; otherwise the result is Continue and the method returns true.
            SpecificResult = await ProcessHandlers(FailureHandlers, ActionInfo, context, HaltOnFail ? HandlerResults.ExitReturn : HandlerResults.Continue);
            return SpecificResult == HandlerResults.Continue;
        }

        /// <summary>
        /// Runs the handlers in order, passing each the profiler run, and stops at the first result
        /// other than Continue, returning it. A null list gives defaultResult, while an empty list
        /// gives Continue.
        /// </summary>
        private async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers, DynamicFormAction action, EvaluationContext context, HandlerResults defaultResult = HandlerResults.Continue)
        {
            if (handlers == null)
            {
                return defaultResult;
            }

            foreach (var item in handlers)    // We got the request submitted and we have a handler, let's run through the handlers
            {
                item.SetProfilerRun(ProfilerRun);
                var handlerResult = await item.CallHandler(action, context);
                if (handlerResult.Result != HandlerResults.Continue)
                {
                    return handlerResult.Result;
                }
            }

            return HandlerResults.Continue;
        }
    }
}
