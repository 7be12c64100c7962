/*
 * Downloads reference data for one entity from a web service into the local database, keeping a
 * per-entity last-modified mark so each run asks only for newer rows. Handle checks
 * authentication, fills URL tokens and runs the pre handlers, then loops: read the mark, maybe
 * enter refresh mode, fetch a page, write it by bulk insert, bulk update or JSON merge, and save
 * the new mark. Paging by id or date repeats until an empty page; paging by response header stops
 * after one page. Success or failure handlers run last, and the two private fields share state
 * between the loop, CalculateRefreshMode and Diagnostics.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers {
    public class WebServiceGetReferenceDataHandler : DynamicFormActionHandler {
        /// <summary>
        /// Rows stored during the current Handle call; reset at its start, tested so the purge
        /// happens only before the first page, and reported by Diagnostics.
        /// </summary>
        int _count;
        /// <summary>
        /// True while the current run is a full refresh: set by CalculateRefreshMode when the
        /// tracker holds no mark, kept across later pages so they are also bulk-inserted, and
        /// cleared on halt and at the end of Handle.
        /// </summary>
        bool _inRefreshMode;
        public WebServiceGetReferenceDataHandler() {
            this.PageSize = 100;
            this.PoisonMessageHandling = PoisonMessageHandlingOptions.Ignore;
            this.MessageVersion = 1;
        }
        public string Url { get; set; }
        public List<Tuple<string,bool,IPropertyGenerator>> UrlTokens { get; set; }
        public PersistenceInfo PersistenceInfo { get; set; }
        /// <summary>
        /// Passed with InvertDeletedProperty as the UpdateLogic for ApplyBulkUpdates and
        /// ApplyJsonChanges; BulkInsert in refresh mode does not receive it.
        /// </summary>
        public string DeletedPropertyName { get; set; }
        public bool InvertDeletedProperty { get; set; }
        /// <summary>
        /// Paging modes are checked in this order in Handle: id, then date, then the server's
        /// Last-Modified header when neither flag is set. LastModifiedFieldName names the row field
        /// read in the first two.
        /// </summary>
        public bool UseLastModifiedId { get; set; }
        public bool UseLastModifiedDate { get; set; }
        public string LastModifiedFieldName { get; set; }
        public int PageSize { get; set; }
        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public bool IsLocationSpecific { get; set; }
        /// <summary>
        /// The name of the environment to be used for communication.  Useful when tracking messages coming from multiple environments.
        /// </summary>
        public string EnvironmentName { get; set; }
        public byte MessageVersion { get; set; }
        public bool UseBulkUpdate { get; set; }
        /// <summary>
        /// When set, an entity with no stored mark is downloaded in refresh mode, with
        /// "RefreshModeFlag=true" added to the URL and pages written by BulkInsert.
        /// </summary>
        public bool UseRefreshMode { get; set; }
        public string RefreshModeFlag { get; set; }
        public List<IDynamicFormActionHandler> PreHandlers { get; set; }
        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        /// <summary>
        /// Deletes the entity's stored rows just before the first non-empty page is written, so an
        /// empty response leaves existing rows in place.
        /// </summary>
        public bool UsePurgeMode { get; set; }
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            var service = ServiceRegistry.RequireService<IServerApi>();
            var lastModifiedTracker = ServiceRegistry.RequireService<ILastModifiedTracker>();
            // Not signed in to the environment: stop the action chain without running any
            // handlers.
            if(!service.IsAuthenticated(EnvironmentName)) {
                return new HandlerResult(HandlerResults.Halt);
            }
            var url = this.Url;
            if(this.UrlTokens != null && this.UrlTokens.Any()) {
              url = MessageHelpers.ReplaceUrlTokens(url,this.UrlTokens,context);
            }
            var downloadData = true;
            bool downloadedAny = false;
            var halted = false;
            _count = 0;
            if(this.PreHandlers != null && this.PreHandlers.Any()) {
                // The pre handlers' result is not read, so they run for their effects and do not
                // stop the download.
                await this.ProcessHandlers(this.PreHandlers,this.ActionInfo,context);
            }
            // Each pass fetches one page. A page of rows sets downloadedAny; an empty page ends
            // the loop, and also halts if nothing came before; an unsuccessful response or any
            // exception halts at once.
            while(downloadData && !halted) {
                try {
                    IRestResponse<JArray> response = null;
                    if(this.UseLastModifiedId) {
                        int lastModifiedId = lastModifiedTracker.GetLastModifiedId(this.PersistenceInfo.EntityName);
                        // Id 0 means nothing downloaded yet, which lets CalculateRefreshMode start
                        // a refresh. Since url is reassigned, the flag stays in it for later
                        // pages.
                        url = this.CalculateRefreshMode(url,lastModifiedId == 0);
                        response = await service.GetReferenceDataWithLastModified(url,lastModifiedId,this.IsLocationSpecific,this.PageSize,this.PoisonMessageHandling,this.EnvironmentName,this.MessageVersion);
                    }
                    else if(this.UseLastModifiedDate) {
                        DateTime? lastModifiedDateTime = lastModifiedTracker.GetLastModifiedDateTime(this.PersistenceInfo.EntityName);
                        url = this.CalculateRefreshMode(url,lastModifiedDateTime.HasValue == false);
                        response = await service.GetDateBoundReferenceData(url,lastModifiedDateTime,this.IsLocationSpecific,this.PageSize,this.PoisonMessageHandling,this.EnvironmentName,this.MessageVersion);
                    }
                    else {
                        DateTimeOffset? lastModified = lastModifiedTracker.GetLastModified(this.PersistenceInfo.EntityName);
                        url = this.CalculateRefreshMode(url,lastModified.HasValue == false);
                        response = await service.GetReferenceData(url,lastModified,this.IsLocationSpecific,this.PoisonMessageHandling,this.EnvironmentName,this.MessageVersion);
                    }
                    if(response.IsSuccess()) {
                        if(response.Data != null && response.Data.Count > 0) {
                            IDatabase db = ServiceRegistry.RequireService<IDatabase>();
                            // _count is still 0 only on the first non-empty page, so the purge
                            // runs once per call.
                            if(this._count == 0 && this.UsePurgeMode) {
                                await db.DeleteAll(this.PersistenceInfo);
                            }
                            _count += response.Data.Count;
                            // Refresh mode goes through BulkInsert instead of the update paths
                            // that apply the deleted-property rules.
                            if(this.UseRefreshMode && this._inRefreshMode) {
                                await db.BulkInsert(this.PersistenceInfo,response.Data);
                            }
                            else if(this.UseBulkUpdate) {
                                await db.ApplyBulkUpdates(this.PersistenceInfo,response.Data,new UpdateLogic {
                                    DeleteProperty = this.DeletedPropertyName,
                                    InvertDeleteProperty = this.InvertDeletedProperty
                                });
                            }
                            else {
                                await db.ApplyJsonChanges(this.PersistenceInfo,response.Data,new UpdateLogic {
                                    DeleteProperty = this.DeletedPropertyName,
                                    InvertDeleteProperty = this.InvertDeletedProperty
                                });
                            }
                            if(this.UseLastModifiedId) {
                                // The last row's field becomes the next starting point. Example: a
                                // 100-row page whose last row holds 250 in LastModifiedFieldName
                                // saves 250, and the next pass sends 250 to
                                // GetReferenceDataWithLastModified.
                                int lastModifiedId = response.Data.Last().Value<int>(this.LastModifiedFieldName);
                                lastModifiedTracker.SaveLastModifiedId(this.PersistenceInfo.EntityName,lastModifiedId);
                                downloadedAny = true;
                            }
                            else if(this.UseLastModifiedDate) {
                                DateTime dateTime = response.Data.Last().Value<DateTime>(this.LastModifiedFieldName);
                                lastModifiedTracker.SaveLastModified(this.PersistenceInfo.EntityName,dateTime);
                                downloadedAny = true;
                            }
                            else {
                                // Header mode stores the response's Last-Modified header, which
                                // may be null, and ends the loop after this single page.
                                lastModifiedTracker.SaveLastModified(this.PersistenceInfo.EntityName,response.ResponseMessage.Content.Headers.LastModified);
                                downloadedAny = true;
                                downloadData = false;
                            }
                        }
                        else {
                            downloadData = false;
                            // An empty first page counts as failure: the run halts and the failure
                            // handlers run. After earlier pages, an empty page just ends paging
                            // normally.
                            if(!downloadedAny) {
                                this._inRefreshMode = false;
                                halted = true;
                            }
                        }
                    }
                    else {
                        this._inRefreshMode = false;
                        halted = true;
                    }
                }
                catch(Exception) {
                    downloadData = false;
                    this._inRefreshMode = false;
                    halted = true;
                }
            }
            // A later page may fail after earlier ones succeeded; the success handlers still run,
            // but Handle then returns Halt.
            if(downloadedAny) {
                if(this.SuccessHandlers != null && this.SuccessHandlers.Any()) {
                    await this.ProcessHandlers(this.SuccessHandlers,this.ActionInfo,context);
                }
            }
            else if(this.FailureHandlers != null && this.FailureHandlers.Any()) {
                await this.ProcessHandlers(this.FailureHandlers,this.ActionInfo,context);
            }
            // Cleared so the next Handle call decides refresh mode afresh from the tracker.
            this._inRefreshMode = false;
            return halted ? new HandlerResult(HandlerResults.Halt) : new HandlerResult(HandlerResults.Continue);
        }
        /// <summary>
        /// Adds "RefreshModeFlag=true" while in refresh mode, entering that mode when hasNoData is
        /// true. Example: flag "full" turns "api/items" into "api/items?full=true" and
        /// "api/items?x=1" into "api/items?x=1&amp;full=true"; a URL already containing "full=true"
        /// is returned unchanged, so the flag does not repeat on each page.
        /// </summary>
        private string CalculateRefreshMode(string url, bool hasNoData) {
            if (this.UseRefreshMode) {
                if (hasNoData && !this._inRefreshMode) {
                    this._inRefreshMode = true;
                }
                if (this._inRefreshMode) {
                    var flag = string.Format("{0}=true",this.RefreshModeFlag);
                    if (url.Contains(flag)) {
                        return url;
                    }
                    else if (url.Contains("?")) {
                        return url + "&" + flag;
                    }
                    else {
                        return url + "?" + flag;
                    }
                }
            }
            return url;
        }
        /// <summary>
        /// Runs handlers in order with this handler's profiler run and returns the first result
        /// other than Continue, skipping the rest; a null or empty list gives Continue.
        /// </summary>
        private async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers,DynamicFormAction action,EvaluationContext context) {
            if(handlers == null) {
                return HandlerResults.Continue;
            }
            foreach(var handler in handlers) {
                handler.SetProfilerRun(this.ProfilerRun);
                var result = await handler.CallHandler(action,context);
                if(result.Result != HandlerResults.Continue) {
                    return result.Result;
                }
            }
            return HandlerResults.Continue;
        }
        /// <summary>
        /// Reports the count from the last run with the configured Url, before token replacement;
        /// empty when nothing was stored.
        /// </summary>
        public override string Diagnostics {
            get { 
                if(_count > 0) {
                    return string.Format("{0} records retrieved from {1}",this._count,this.Url);
                }
                else {
                    return string.Empty;
                }
            }
        }
    }
}
