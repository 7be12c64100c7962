/*
 * Fetches JSON from a web service, either a single object or a list, then shapes, stores,
 * acknowledges and reports on the result through configured handler chains. SharedHandlerImpl
 * builds the request URL from URL tokens or an id parameter plus filter parameters, resolves the
 * environment, and calls the server API. List results pass through data operations, a token path
 * and per-item modify handlers, and an object result can be turned into a list. On success it runs
 * post-download handlers, delete handlers for flagged items, database persistence with change
 * notifications, per-item acknowledgement and finally success handlers. A failed call or an
 * exception in those later steps runs the failure handlers instead. The success and count fields
 * carry the outcome of the last run to Diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.SAL;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.DAL;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.Configuration.Json;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public class WebServiceGetObjectHandler : SharedActionHandler
    {
        /// <summary>
        /// Sets defaults for a new handler: empty filter, post-download and modify lists, Ignore
        /// poison handling and version 1 for both the main and the acknowledgement messages.
        /// SuccessHandlers, FailureHandlers and DeleteHandlers are left null; ProcessHandlers
        /// treats a null chain as Continue.
        /// </summary>
        public WebServiceGetObjectHandler()
        {
            FilterParameters = new List<Tuple<string, string, string>>();
            PostDownloadHandlers = new List<IDynamicFormActionHandler>();
            ModifyResultObjectHandlers = new List<IDynamicFormActionHandler>();
            PoisonMessageHandling = PoisonMessageHandlingOptions.Ignore;
            MessageVersion = 1;
            AckMessageVersion = 1;
        }

        /// <summary>
        /// When true the response is read as a JArray. The object path can set it to true for one
        /// run so that delete and acknowledgement logic treat the result as a list.
        /// </summary>
        public bool ProcessList { get; set; }

        [Profilable("Url")]
        public string Url { get; set; }
        
        public string EnvironmentName { get; set; }
        public string EnvironmentPropertyName { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }

        public PersistenceInfo PersistenceInfo { get; set; }
        public UpdateLogic UpdateLogic { get; set; }
        public string DestinationProperty { get; set; }
        public string IdParameter { get; set; }
        public string TokenPath { get; set; }
        public bool TurnObjectIntoArray { get; set; }
        /// <summary>
        /// Each tuple is a query parameter: Item1 is the name, Item2 a literal value, and Item3 a
        /// context property read only when Item2 is null or empty.
        /// </summary>
        public List<Tuple<string, string, string>> FilterParameters { get; set; }

        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        public List<IDynamicFormActionHandler> PostDownloadHandlers { get; set; }
        public List<IDynamicFormActionHandler> DeleteHandlers { get; set; }
        public List<IDynamicFormActionHandler> ModifyResultObjectHandlers { get; set; }

        public string AckUrl { get; set; }
        public string AckIdParameter { get; set; }
        public bool PostToAckUrl { get; set; }
        public List<IJsonListOperation> DataOperations { get; set; }
        public bool IsLookup { get; set; }
        public string MessageName { get; set; }
        public List<IMessagePropertyGenerator> HeaderProperties { get; set; }
        public List<IObjectBuilder> Objects { get; set; }
        public bool NotifyChanges { get; set; }
        public string NotificationFriendlyName { get; set; }
        public bool NotifyIgnoreNewRecords { get; set; }
        public string ObjectResultSelectorPath { get; set; }
        public bool RunFailedHandlersIfNothingReturned { get; set; }
        public bool ReturnFailureChainResult { get; set; }
        public bool NoAuthorization { get; set; }
        public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }

        public byte MessageVersion { get; set; }

        public byte AckMessageVersion { get; set; }

        [Bindable]
        public bool DoNotEscapeUrlParams { get; set; }

        [Bindable]
        public string StatusCodeProperty { get; set; }

        public bool UseFailureResultAsActionData { get; set; }

        public bool UseIfModifiedSince { get; set; }

        public List<string> ContentTypes { get; set; }

        /// <summary>
        /// Shared by SharedHandlerImpl, the deferred last-modified commit and Diagnostics; reset at
        /// the start of each request phase.
        /// </summary>
        private bool success;
        /// <summary>
        /// Number of records from the last run, reported by Diagnostics: 1 for a successful object
        /// fetch, the item count of a successful list, and 0 otherwise.
        /// </summary>
        private int count;

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Saved because the object branch may switch ProcessList to true. It is restored on
            // every path that reaches the handler chains, so the configured value survives between
            // runs.
            bool originalProcessListValue = ProcessList;
            // Cleared so that an early return, such as the unauthorized path, does not carry over
            // a result from an earlier run.
            this.SpecificResult = null;

            var api = ServiceRegistry.RequireService<IServerApi>();

            this.count = 0;

            bool pass = false;

            string url = Url;
            // URL tokens take precedence. IdParameter is used only when no tokens are configured.
            if (UrlTokens != null && UrlTokens.Any())
            {
                url = MessageHelpers.ReplaceUrlTokens(url, UrlTokens, context, useQueryEscaping: !this.DoNotEscapeUrlParams);
            }
            else
            if (!string.IsNullOrEmpty(this.IdParameter))
            {
                var idValue = context.GetProperty(this.IdParameter, ContextSource);
                if (idValue != null)
                {
                    idValue = this.DoNotEscapeUrlParams ? idValue.ToString() : System.Uri.EscapeDataString(idValue.ToString());
                    // A template URL receives the id through string.Format. Otherwise the id
                    // becomes a new path segment: for example "api/items" with id 42 gives
                    // "api/items/42", and "api/items/" gives the same.
                    if (Url.Contains("{"))
                    {
                        url = string.Format(Url, idValue);
                    }
                    else
                    {
                        if(!url.EndsWith("/"))
                        {
                            url += "/";
                        }
                        url += idValue;
                    }
                }
            }

            if (this.FilterParameters.Any())
            {
                // For example, tuples ("status","open",null) and ("owner","","UserId"), with
                // UserId "a b" in the context, append "?status=open&owner=a%20b". The trailing '&'
                // is trimmed afterwards.
                StringBuilder sb = new StringBuilder(url);
                sb.Append("?");
                foreach (var filterParam in this.FilterParameters)
                {
                    sb.Append(filterParam.Item1);
                    sb.Append("=");
                    if (!string.IsNullOrEmpty(filterParam.Item2))
                    {
                        sb.Append(System.Uri.EscapeDataString(filterParam.Item2));
                    }
                    else
                    {
                        // A missing context value produces an empty parameter such as "owner="
                        // rather than dropping the name.
                        sb.Append(System.Uri.EscapeDataString(context.GetProperty(filterParam.Item3, ContextSource)?.ToString() ?? string.Empty));
                    }

                    sb.Append("&");
                }
                url = sb.ToString().TrimEnd('&');
            }

            string environmentName = EnvironmentName;
            // A non-null context value overrides the configured EnvironmentName. A null value
            // keeps the configured one.
            if (!string.IsNullOrEmpty(EnvironmentPropertyName))
            {
                var val = context.GetProperty(EnvironmentPropertyName, ContextSource);
                if (val != null)
                {
                    environmentName = val.ToString();
                }
            }

            JToken result = null;
            this.success = false;

            string lastModifiedEntity = null;
            Action commitLastModified = null;
            // lastModifiedEntity stays null unless If-Modified-Since is enabled and an entity name
            // exists, which makes CommitLastModified a no-op.
            if(this.UseIfModifiedSince)
            {
                if(!string.IsNullOrEmpty(this.PersistenceInfo?.EntityName))
                {
                    lastModifiedEntity = this.PersistenceInfo.EntityName;
                }
            }

            if (this.ProcessList)
            {
                IRestResponse<Newtonsoft.Json.Linq.JArray> response_list = null;
                if(!this.IsLookup)
                {
                    try
                    {
                        response_list = await api.GetList(url, this.NoAuthorization, this.PoisonMessageHandling, environmentName, this.MessageVersion);
                        // The commit is deferred, not run here, so the Last-Modified header is
                        // saved only after the result has been persisted to the database.
                        commitLastModified = () => this.CommitLastModified(response_list, lastModifiedEntity);
                        this.success = response_list.IsSuccess();
                        if(!string.IsNullOrEmpty(this.StatusCodeProperty))
                        {
                            // The status code is written before success is checked, so failure
                            // codes also reach the context.
                            context.UpdateBag(UpdateSource, this.StatusCodeProperty, response_list.StatusCode.ToString(), false);
                        }
                        result = response_list.Data;
                        if (!success && this.UseFailureResultAsActionData)
                        {
                            // Replaces ActionInfo.Data with the status and message so that the
                            // failure handlers can read them.
                            ProcessFailure(response_list);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the call, including a parse error inside
                        // ProcessFailure, is treated as a failed request with no data.
                        this.success = false;
                        result = null;
                    }
                }
                else
                {
                    // Lookup mode sends a POST body built from HeaderProperties and Objects
                    // instead of a plain GET. BuildMessage runs outside the try, so its exceptions
                    // propagate out of this method.
                    MessageBuilder mb = new MessageBuilder();
                    mb.HeaderProperties = this.HeaderProperties;
                    mb.Objects = this.Objects;
                    mb.MessageType = CommsMessageType.Post;
                    mb.PoisonMessageHandling = this.PoisonMessageHandling;
                    mb.EnvironmentName = environmentName;

                    JObject message = await mb.BuildMessage(context, null, this.MessageName);

                    try
                    {
                        response_list = await api.LookupList(message, url, this.NoAuthorization, this.PoisonMessageHandling, environmentName, this.MessageVersion);
                        commitLastModified = () => this.CommitLastModified(response_list, lastModifiedEntity);
                        this.success = response_list.IsSuccess();
                        if (!string.IsNullOrEmpty(this.StatusCodeProperty))
                        {
                            context.UpdateBag(UpdateSource, this.StatusCodeProperty, response_list.StatusCode.ToString(), false);
                        }
                        result = response_list.Data;
                        if (!success && this.UseFailureResultAsActionData)
                        {
                            ProcessFailure(response_list);
                        }
                    }
                    catch (Exception)
                    {
                        this.success = false;
                        result = null;
                    }
                }


                // This check comes before any handler chain runs, so an unauthorized environment
                // halts the action without running failure handlers.
                if (api.IsEnvironmentUnauthorized(environmentName))
                {
                    // Stop processing - if the server is not authorizing us, then we cannot move forward
                    this.HaltOnFail = true;
                    return false;
                }

                // An empty array is treated like no data. The action then halts even when the
                // request itself succeeded.
                if (result != null && !result.Any())
                {
                    result = null;
                }

                if (result == null)
                {
                    this.HaltOnFail = true;
                    // Failure handlers run here only on request. When ReturnFailureChainResult is
                    // false, their result is discarded and the method returns false.
                    if (RunFailedHandlersIfNothingReturned)
                    {
                        var response = await ProcessHandlers(FailureHandlers, this.ActionInfo, context);
                        if (ReturnFailureChainResult)
                        {
                            SpecificResult = response;
                            return response == HandlerResults.Continue;
                        }
                    }
                    return false;
                }
                else
                {
                    if (this.success)
                    {
                        // Count() counts the top-level children, which for the returned JArray is
                        // the number of records.
                        this.count = result.Count();
                    }
                }

                if (this.DataOperations != null && this.success)
                {
                    // Operations run in order, each receiving the previous output. A non-array
                    // output is wrapped into a one-element JArray so that the next step still gets
                    // a list.
                    foreach (var op in this.DataOperations)
                    {
                        var newResult = op.Operate(result, null, context);
                        if (newResult is JArray)
                        {
                            result = newResult as JArray;
                        }
                        else
                        {
                            result = new JArray(newResult);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(this.TokenPath))
                {
                    // This runs whether or not the call succeeded, and collects every token
                    // matching the path into a new JArray.
                    result = new JArray(result.SelectTokens(this.TokenPath));
                }

                // Each array item becomes the context's current item while every modify handler
                // runs against it. Handler results are ignored, and the scope ends before the next
                // item.
                if(success && result is JArray && ModifyResultObjectHandlers.Any())
                {
                    var ary = result as JArray;
                    foreach (var item in ary)
                    {
                        using(context.WithCurrentItem(item))
                        {
                            foreach (var handler in this.ModifyResultObjectHandlers)
                            {
                                handler.SetProfilerRun(this.ProfilerRun);
                                await handler.CallHandler(this.ActionInfo, context);
                            }
                        }
                    }
                }
            }
            else
            {
                try
                {
                    var response = await api.GetObject(url, this.NoAuthorization, this.PoisonMessageHandling, environmentName, this.MessageVersion, null, this.ContentTypes);
                    commitLastModified = () => this.CommitLastModified(response, lastModifiedEntity);
                    success = response.IsSuccess();
                    if (!string.IsNullOrEmpty(this.StatusCodeProperty))
                    {
                        context.UpdateBag(UpdateSource, this.StatusCodeProperty, response.StatusCode.ToString(), false);
                    }

                    if (success && !string.IsNullOrEmpty(this.ObjectResultSelectorPath))
                    {
                        // The selected tokens become a list, and ProcessList is switched on so
                        // that later steps treat this object response as a list.
                        result = new JArray(((JToken)response.Data).SelectTokens(this.ObjectResultSelectorPath));
                        ProcessList = true;
                    }
                    else
                    if (success && this.TurnObjectIntoArray)
                    {
                        // Wraps the whole response object as a single-element array for list-style
                        // persistence, deletion and acknowledgement.
                        result = new JArray(response.Data);
                        ProcessList = true;
                    }
                    else
                    {
                        result = response.Data;
                    }

                    // For an object result the modify handlers run once, with the whole result
                    // (possibly the wrapped array) as the current item.
                    if (success && ModifyResultObjectHandlers.Any())
                    {
                        using(context.WithCurrentItem(result))
                        {
                            foreach (var handler in ModifyResultObjectHandlers)
                            {
                                handler.SetProfilerRun(this.ProfilerRun);
                                await handler.CallHandler(this.ActionInfo, context);
                            }
                        }
                    }

                    if (!success && this.UseFailureResultAsActionData)
                    {
                        ProcessFailure(response);
                    }
                }
                catch (Exception)
                {
                    // Undoes any switch made above, because the code after the catch reads
                    // ProcessList.
                    ProcessList = originalProcessListValue;

                    this.success = false;
                    result = null;
                    // nop
                }

                if (success)
                {
                    this.count = 1;
                }
            }

            // Only a successful result is written to the destination property. Errors from the bag
            // update are swallowed and do not stop persistence or the handler chains.
            if (success && !string.IsNullOrEmpty(this.DestinationProperty))
            {
                try
                {
                    context.UpdateBag(this.UpdateSource, this.DestinationProperty, result, false);
                }
                catch (Exception)
                {
                    // nop
                }
            }

            try
            {
                if (success)
                {
                    // Place properties back on context
                    foreach (var h in PostDownloadHandlers)
                    {
                        h.SetProfilerRun(this.ProfilerRun);
                        await h.CallHandler(this.ActionInfo, context);
                    }
                }

                if (success)
                {
                    // Deletion applies only to list results with either a delete flag property or
                    // a delete condition. The flag property wins when both are set.
                    if (ProcessList && this.UpdateLogic != null && ( !string.IsNullOrEmpty(this.UpdateLogic.DeleteProperty) || this.UpdateLogic.DeleteCondition != null) )
                    {
                        if (result is JArray)
                        {
                            var jsonList = result as JArray;

                            IEnumerable<JToken> deleteItems = null;

                            if (!string.IsNullOrEmpty(this.UpdateLogic.DeleteProperty))
                            {
                                // Items whose boolean DeleteProperty is true are selected. The
                                // query is evaluated lazily during the foreach below.
                                deleteItems = jsonList.Where(t => t.Value<bool>(this.UpdateLogic.DeleteProperty));
                            }
                            else
                            {
                                deleteItems = jsonList.Where(t => context.Evaluate(this.UpdateLogic.DeleteCondition, t, null));
                            }

                            foreach (var deleteItem in deleteItems)
                            {
                                // Every delete handler runs once per selected item, with that item
                                // as the current item.
                                using (context.WithCurrentItem(deleteItem))
                                {
                                    foreach (var h in DeleteHandlers)
                                    {
                                        h.SetProfilerRun(this.ProfilerRun);
                                        await h.CallHandler(this.ActionInfo, context);
                                    }
                                }
                            }
                        }
                    }
                }

                // Save into database
                if (success && this.PersistenceInfo != null)
                {
                    var store = ServiceRegistry.RequireService<IDatabase>();
                    try
                    {
                        // Arrays with update logic first get their update operations applied, then
                        // are merged as changes. Any other result, including a single object, is
                        // saved whole through SaveJson.
                        if (result is JArray && this.UpdateLogic != null)
                        {
                            this.UpdateLogic.ApplyUpdateOperations(result as JArray, context);
                            var changes = await store.ApplyJsonChanges(this.PersistenceInfo, result as JArray, this.UpdateLogic);
                            if (this.NotifyIgnoreNewRecords)
                            {
                                // Zeroing Added before the Any() check means new records alone
                                // never trigger a notification.
                                changes.Added = 0;
                            }

                            if (changes.Any() && this.NotifyChanges)
                            {
                                var controller = ServiceRegistry.RequestService<INotificationService>();
                                // The friendly name falls back to the persistence entity name when
                                // it is null.
                                foreach (var notification in changes.GetNotification(this.NotificationFriendlyName ?? this.PersistenceInfo.EntityName))
                                {
                                    controller.ShowNotification(notification, null, null);
                                }
                            }
                        }
                        else
                        {
                            await store.SaveJson(this.PersistenceInfo, result);
                        }
                        // The Last-Modified value is committed only after the save succeeded, and
                        // only when persistence is configured at all.
                        commitLastModified?.Invoke();
                    }
                    catch (Exception)
                    {
                        // handled by the outer failure path
                        throw;
                    }
                }

                // Acknowledge
                if (success)
                {
                    // Acknowledgement needs list mode and both an acknowledgement URL and an id
                    // field. Each item produces its own request.
                    if (ProcessList && !string.IsNullOrEmpty(this.AckUrl) && !string.IsNullOrEmpty(this.AckIdParameter))
                    {
                        string ackUrl = this.AckUrl;
                        // The slash is added even to template URLs: "ack/{0}" becomes "ack/{0}/",
                        // so item id 7 gives "ack/7/".
                        if(!ackUrl.EndsWith("/"))
                        {
                            ackUrl += "/";
                        }
                        foreach (JToken item in result as JArray)
                        {
                            // The id field is URL-escaped before insertion, regardless of
                            // DoNotEscapeUrlParams.
                            string idValue = System.Uri.EscapeDataString(item.Value<object>(this.AckIdParameter).ToString());
                            string fullAckUrl;

                            if(ackUrl.Contains("{"))
                            {
                                fullAckUrl = string.Format(ackUrl, idValue);
                            }
                            else
                            {
                                fullAckUrl = ackUrl + idValue;
                            }

                            if(PostToAckUrl)
                            {
                                // Acknowledgements always use Ignore poison handling and
                                // AckMessageVersion, independent of the main request's settings.
                                await api.PostData(null, fullAckUrl, PoisonMessageHandlingOptions.Ignore, environmentName, this.AckMessageVersion);
                            }
                            else
                            {
                                await api.SendDelete(null, fullAckUrl, PoisonMessageHandlingOptions.Ignore, environmentName, this.AckMessageVersion);
                            }
                        }
                    }
                }

                // Restored before the success or failure chain runs, so handlers and Diagnostics
                // see the configured mode.
                this.ProcessList = originalProcessListValue;

                if (success)
                {
                    var response = await ProcessHandlers(SuccessHandlers, this.ActionInfo, context);
                    SpecificResult = response;
                    // The action passes only when every handler in the chain returns Continue.
                    pass = SpecificResult == HandlerResults.Continue;
                }
                else
                {
                    var response = await ProcessHandlers(FailureHandlers, this.ActionInfo, context);
                    SpecificResult = response;
                    pass = SpecificResult == HandlerResults.Continue;
                }
            }
            catch (Exception)
            {
                // Swallow
                this.ProcessList = originalProcessListValue;
                // Any exception from post-download, delete, persistence, acknowledgement or
                // success handlers lands here and runs the failure chain. A throwing success
                // handler can therefore be followed by the failure handlers.
                var response = await ProcessHandlers(FailureHandlers, this.ActionInfo, context);
                SpecificResult = response;
                return SpecificResult == HandlerResults.Continue;
            }

            return pass;
        }

        /// <summary>
        /// Builds a JObject with StatusCode and ResponseMessage and stores it as the action data
        /// for failure handlers. The message defaults to the raw response body.
        /// </summary>
        void ProcessFailure(IRestResponse result)
        {
            var jobj = new JObject();
            jobj["StatusCode"] = JToken.FromObject(result.StatusCode);

            string responseMessage = result.Content;

            // Handle ValidationErrors from webservice
            if(result.Content != null && result.Content.Contains("ValidationErrors"))
            {
                // For a body like {"ValidationErrors":{"Name":["required"]}}, the three
                // FirstOrDefault steps go from the object to the Name property, then to its array,
                // then to "required", which becomes the message.
                var retJO = JToken.Parse(result.Content);
                var errorList = retJO.SelectToken("$.ValidationErrors");
                var firstError = errorList?.FirstOrDefault()?.FirstOrDefault()?.FirstOrDefault();
                if (firstError != null)
                {
                    responseMessage = firstError.Value<string>();
                }
            }

            // A null body is stored as an explicit JSON null rather than leaving the key out.
            jobj["ResponseMessage"] = responseMessage != null ? JToken.FromObject(responseMessage) : JValue.CreateNull();
            if (this.ActionInfo != null)
            {
                this.ActionInfo.Data = jobj;
            }
        }

        /// <summary>
        /// Runs the handlers in order and stops at the first result other than Continue, returning
        /// it. A null or empty chain yields Continue.
        /// </summary>
        async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers, DynamicFormAction action, EvaluationContext context)
        {
            if(handlers == null)
            {
                return HandlerResults.Continue;
            }

            foreach (var handler in handlers)
            {
                handler.SetProfilerRun(this.ProfilerRun);
                var result = await handler.CallHandler(action, context);
                if (result.Result != HandlerResults.Continue)
                {
                    return result.Result;
                }
            }

            return HandlerResults.Continue;
        }

        /// <summary>
        /// Saves the response's Last-Modified content header under the entity name. It is skipped
        /// when no entity was chosen or when the tracker lookup yields null.
        /// </summary>
        void CommitLastModified<T>(IRestResponse<T> response, string lastModifiedEntity)
        {
            if(!string.IsNullOrEmpty(lastModifiedEntity))
            {
                var tracker = ServiceRegistry.RequestService<ILastModifiedTracker>();
                if (tracker != null)
                {
                    tracker.SaveLastModified(lastModifiedEntity, response.ResponseMessage.Content.Headers.LastModified);
                }
            }
        }

        /// <summary>
        /// Reports the URL template (not the expanded URL), the list or object mode, and the record
        /// count from the most recent run.
        /// </summary>
        public override string Diagnostics
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Accessing URL {0} to retrieve {1} - {2} records returned", Url, this.ProcessList ? "list" : "object", this.count);

                return sb.ToString();
            }
        }
    }
}
