/*
 * Fetches one setting from the server as a string or an image, puts it in the context bag and
 * optionally a storage file, then runs success or failure handlers. SharedHandlerImpl builds the
 * URL from tokens or an id parameter, adds filter parameters as a query string, calls the server,
 * and treats a null or thrown result as failure. It returns true only when the chosen handler list
 * finishes with Continue, and SpecificResult keeps that list's result.
 */
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;
using Smartphone.Core.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers {
    public class WebServiceGetSettingHandler : SharedActionHandler {
        public WebServiceGetSettingHandler() {
            // Created empty so the filter step can call Any without a null check.
            this.FilterParameters = new List<Tuple<string,string,string>>();
            this.MessageVersion = 1;
        }
        public string Url { get; set; }
        public string EnvironmentName { get; set; }
        public string DestinationProperty { get; set; }
        public string IdParameter { get; set; }
        public bool IsImage { get; set; }
        public List<Tuple<string,string,string>> FilterParameters { get; set; }
        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailureHandlers { get; set; }
        public List<Tuple<string,bool,IPropertyGenerator>> UrlTokens { get; set; }
        public byte MessageVersion { get; set; }
        public string StorageFileName { get; set; }
        public bool DoNotEscapeUrlParams { get; set; }
        public string SettingName { get; set; }
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context) {
            this.SpecificResult = null;
            var service = ServiceRegistry.RequireService<IServerApi>();
            var url = this.Url;
            // URL tokens take precedence; the id parameter is used only when no tokens are set.
            // Both escape values unless DoNotEscapeUrlParams is set.
            if(this.UrlTokens != null && this.UrlTokens.Any()) {
                url = MessageHelpers.ReplaceUrlTokens(url,this.UrlTokens,context,false,!this.DoNotEscapeUrlParams);
            }
            else if(!string.IsNullOrEmpty(this.IdParameter)) {
                // A missing id property leaves the URL unchanged.
                object property = context.GetProperty(this.IdParameter,this.ContextSource,false);
                if(property != null) {
                    property = this.DoNotEscapeUrlParams ? property.ToString() : Uri.EscapeDataString(property.ToString());
                    // A "{" in Url makes it a format string with the id as {0}; otherwise the id
                    // becomes the last path segment. Example: "api/settings" with id "a b" gives
                    // "api/settings/a%20b".
                    if(this.Url.Contains("{")) {
                        url = string.Format(this.Url,property);
                    }
                    else {
                        if(!url.EndsWith("/")) {
                            url += "/";
                        }
                        url += property;
                    }
                }
            }
            // Appends "?" and name=value pairs regardless of any query already in the URL. Item2
            // is a fixed value; when it is empty, the value comes from the context property named
            // by Item3, and a null property leaves "name=". Example: ("lang","en",…) and
            // ("user","","UserId") with UserId 7 give "?lang=en&user=7".
            if(this.FilterParameters.Any()) {
                StringBuilder stringBuilder = new StringBuilder(url);
                stringBuilder.Append("?");
                foreach(var current in this.FilterParameters) {
                    stringBuilder.Append(current.Item1);
                    stringBuilder.Append("=");
                    if(!string.IsNullOrEmpty(current.Item2)) {
                        stringBuilder.Append(Uri.EscapeDataString(current.Item2));
                    }
                    else {
                        object property2 = context.GetProperty(current.Item3,this.ContextSource,false);
                        if(property2 != null) {
                            stringBuilder.Append(Uri.EscapeDataString(property2.ToString()));
                        }
                    }
                    stringBuilder.Append("&");
                }
                // Removes the "&" left after the last pair.
                url = stringBuilder.ToString().TrimEnd(new char[] {
                    '&'
                });
            }
            object obj = null;
            bool flag = false;
            try {
                if(this.IsImage) {
                    obj = await service.GetSettingImage(this.SettingName,url,this.EnvironmentName,this.MessageVersion);
                }
                else {
                    obj = await service.GetSettingString(this.SettingName,url,this.EnvironmentName,this.MessageVersion);
                }
                // A null result from the server counts as failure, the same as an exception.
                flag = (obj != null);
            }
            catch(Exception) {
                flag = false;
                obj = null;
            }
            bool flag2 = false;
            try {
                if(flag && !string.IsNullOrEmpty(this.DestinationProperty)) {
                    context.UpdateBag(UpdateSource,this.DestinationProperty,obj,false);
                }
                if(flag && !string.IsNullOrEmpty(this.StorageFileName)) {
                    IStorageProvider requestService = ServiceRegistry.RequestService<IStorageProvider>();
                    if(this.IsImage) {
                        // Image results are cast to byte[]; file names pass through
                        // GetUniqueFileName before saving.
                        requestService.SaveImage(IsolatedStorageHelpers.GetUniqueFileName(this.StorageFileName),(byte[])obj);
                    }
                    else {
                        requestService.SaveFile(IsolatedStorageHelpers.GetUniqueFileName(this.StorageFileName),obj.ToString());
                    }
                }
                // Only one of the two lists runs here; the failure list can still run below if
                // storing the result or a success handler throws.
                if(flag) {
                    SpecificResult = await this.ProcessHandlers(this.SuccessHandlers,this.ActionInfo,context);
                }
                else {
                    SpecificResult = await this.ProcessHandlers(this.FailureHandlers,this.ActionInfo,context);
                }
                // Any handler result other than Continue makes this handler report false.
                return SpecificResult == HandlerResults.Continue;
            }
            catch(Exception) {
                flag2 = true;
            }
            if(flag2) {
                SpecificResult = await this.ProcessHandlers(this.FailureHandlers,this.ActionInfo,context);
                return SpecificResult == HandlerResults.Continue;
            }
            return true;
        }
        /// <summary>
        /// Runs each handler in order with this handler's profiler run and returns the first
        /// non-Continue result; a null list yields Continue.
        /// </summary>
        private async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers,DynamicFormAction action,EvaluationContext context) {
            if(handlers == null) {
                return HandlerResults.Continue;
            }
            foreach(var current in handlers) {
                current.SetProfilerRun(this.ProfilerRun);
                var result = await current.CallHandler(action,context);
                if(result.Result != HandlerResults.Continue) {
                    return result.Result;
                }
            }
            return HandlerResults.Continue;
        }
    }
}
