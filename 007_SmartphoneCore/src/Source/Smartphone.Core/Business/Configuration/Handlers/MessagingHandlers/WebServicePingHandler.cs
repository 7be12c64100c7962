/*
 * Probes a web endpoint with a GET request and writes the outcome into context bag properties:
 * latency in milliseconds, status code or error text, and the failure body. SharedHandlerImpl
 * resolves the URL and base URL from context properties, adds custom headers, times the call and
 * logs the result when a logging service is available. It always returns true, so a failed ping
 * does not stop the handler chain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers {
    public class WebServicePingHandler : SharedActionHandler {
        public string BaseUrlParameter { get; set; }
        public string BaseUrl { get; set; }
        public string UrlParameter { get; set; }
        public string Url { get; set; }
        public string ContentType { get; set; }
        public List<Tuple<string,string>> CustomHeaders { get; set; }
        public string StatusProperty { get; set; }
        public string LatencyProperty { get; set; }
        public string FailedDataProperty { get; set; }
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context) {
            string url = this.Url;
            // A context property named by UrlParameter replaces Url when present; BaseUrlParameter
            // does the same for BaseUrl below.
            if(!string.IsNullOrEmpty(this.UrlParameter)) {
                object property = context.GetProperty(this.UrlParameter,this.ContextSource,false);
                if(property != null) {
                    url = property.ToString();
                }
            }
            string baseUrl = this.BaseUrl;
            if(!string.IsNullOrEmpty(this.BaseUrlParameter)) {
                object property2 = context.GetProperty(this.BaseUrlParameter,this.ContextSource,false);
                if(property2 != null) {
                    baseUrl = property2.ToString();
                }
            }
            // url is the request path and baseUrl goes to the REST client, which is why the log
            // messages show them joined.
            RestRequest restRequest = new RestRequest(url,HttpMethod.Get,this.ContentType);
            if(this.CustomHeaders != null) {
                foreach(var item in this.CustomHeaders) {
                    restRequest.AddHeader(item.Item1,item.Item2);
                }
            }
            // The logger is checked for null before each use.
            ILoggingHandler logger = ServiceRegistry.RequestService<ILoggingHandler>();
            try {
                // The timing covers creating the client as well as executing the request.
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                var response = await ServiceRegistry.RequireService<IRestClientFactory>().CreateNew(baseUrl).ExecuteAsync(restRequest);
                stopWatch.Stop();
                // Latency is written whenever the call returns, even for error responses, but not
                // when it throws.
                context.UpdateBag(UpdateSource,this.LatencyProperty,(object)stopWatch.ElapsedMilliseconds,false);
                if(response != null) {
                    // The status code is written first; the error branch below overwrites it with
                    // text.
                    context.UpdateBag(UpdateSource,this.StatusProperty,response.StatusCode,false);
                    // A non-success response with a body stores that body as the failed data.
                    if(response.IsSuccess() == false && !string.IsNullOrEmpty(response.Content)) {
                        context.UpdateBag(UpdateSource,this.FailedDataProperty,response.Content,false);
                        if(logger != null) {
                            logger.LogMessage(LoggingLevel.Error,$"Failed to connect to {baseUrl}{url} with status code {response.StatusCode} and content {response.Content}");
                        }
                    }
                    else if(response.ErrorException != null) {
                        // The inner exception's message is used when there is one, and it replaces
                        // the status code in StatusProperty.
                        string text = (response.ErrorException.InnerException != null) ? response.ErrorException.InnerException.Message : response.ErrorException.Message;
                        context.UpdateBag(UpdateSource,this.StatusProperty,text,false);
                        context.UpdateBag(UpdateSource,this.FailedDataProperty,text,false);
                        if(logger != null) {
                            logger.LogMessage(LoggingLevel.Error,"Failed to connect to " + baseUrl + url + " with exception " + text);
                        }
                    }
                    else if(logger != null) {
                        logger.LogMessage(LoggingLevel.Error,$"Pinged to {baseUrl}{url} successfully in {stopWatch.ElapsedMilliseconds} ms");
                    }
                }
                else {
                    // A null response is recorded as the text "Failed".
                    context.UpdateBag(UpdateSource,this.StatusProperty,"Failed",false);
                    if(logger != null) {
                        logger.LogMessage(LoggingLevel.Error,"Failed to connect to " + baseUrl + url);
                    }
                }
            }
            catch(Exception ex) {
                // An exception from creating the client or executing the request puts its message
                // in StatusProperty; no latency or failed data is written.
                context.UpdateBag(UpdateSource,this.StatusProperty,ex.Message,false);
                if(logger != null) {
                    logger.LogMessage(LoggingLevel.Error,"Exception connecting to connect to " + baseUrl + url + " - " + ex.Message);
                }
            }
            return true;
        }
    }
}
