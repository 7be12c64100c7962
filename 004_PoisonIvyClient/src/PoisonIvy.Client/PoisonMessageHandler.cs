using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using Serilog;

namespace PoisonIvy.Client
{
    public class PoisonMessageHandler : DelegatingHandler
    {
        public static readonly HttpDetectionStrategy DefaultErrorDetectionStrategy = new HttpPoisonMessageDetectionStrategy { Log = WriteLog };
        public static readonly Policy<HttpResponseMessage> DefaultPolicy = Policy<HttpResponseMessage>.Handle<Exception>((ex) => DefaultErrorDetectionStrategy.IsTransient(ex)).WaitAndRetryAsync(new[] { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(4), TimeSpan.FromSeconds(11) });

        private readonly string _baseAddress;
        private readonly Policy<HttpResponseMessage> _baseRetryPolicy;

        private static readonly ILogger Logger = Log.ForContext(typeof(PoisonMessageHandler));

        public PoisonMessageHandler(HttpMessageHandler innerHandler, string baseAddress)
            : this(innerHandler, baseAddress, DefaultPolicy)
        {
        }

        public PoisonMessageHandler(
            HttpMessageHandler innerHandler,
            string baseAddress,
            Policy<HttpResponseMessage> policy)
            : base(innerHandler)
        {
            _baseAddress = baseAddress;
            _baseRetryPolicy = policy;
        }
        
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // If the request doesn't want detection is not suppossed to be handled
            if (request.Properties.ContainsKey("DetectPoisonMessaage")
                && (bool) request.Properties["DetectPoisonMessaage"] == false)
            {
                return await base.SendAsync(request, cancellationToken);
            }

            Logger.Debug("Poison message detection enabled for current message");

            HttpResponseMessage response = null;
            HttpRequestMessage clonedRequest = await CloneHttpRequestMessageAsync(request);

            try
            {
                response = await _baseRetryPolicy.ExecuteAsync(async () =>
                {
                    try
                    {
                        response = await base.SendAsync(request, cancellationToken);
                        return response.EnsureSuccessStatusCodeEx(false);
                    }
                    catch (Exception)
                    {
                        // Clone Request
                        request = await CloneHttpRequestMessageAsync(clonedRequest);
                        throw;
                    }
                });

                return response;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to send HTTP request");
                if (response == null)
                {
                    throw;
                }
                if (!DefaultErrorDetectionStrategy.IsTransient(ex))
                {
                    Logger.Warning("HTTP request failed but was not deemed poisonous");
                    return response;
                }
            }

            Logger.Error("HTTP request to {HttpMethod} {Url} has failed retry handling and has been deemed poisonous", request.Method, request.RequestUri);

            try
            {
                HttpRequestMessage clonedMessage = await CloneHttpRequestMessageAsync(clonedRequest);
                var newRequest = await response.ToPoisonMessageAsync(clonedMessage, _baseAddress);
                
                Logger.Information("Sending poison message to PoisonMessage service {Url}", newRequest.RequestUri);
                var poisonResponse = new HttpResponseMessage();

                try
                {
                    poisonResponse = await base.SendAsync(newRequest, cancellationToken);
                }
                catch (Exception pEx)
                {
                    Logger.Error(pEx, "Error sending poison message.");
                    throw;
                }
                
                poisonResponse.EnsureSuccessStatusCodeEx();

                Logger.Debug("Poison message sucessfully sent to poison queue.");

                if (response != null)
                {
                    response.Dispose();
                }

                return poisonResponse;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to send poison message.");
            }

            return response;
        }

        private static void WriteLog(string log)
        {
            Logger.Debug(log);
        }

        public async Task<HttpRequestMessage> CloneHttpRequestMessageAsync(HttpRequestMessage req)
        {
            var clone = new HttpRequestMessage(req.Method, req.RequestUri);

            // Copy the request's content (via a MemoryStream) into the cloned object
            var ms = new MemoryStream();
            if (req.Content != null)
            {
                await req.Content.CopyToAsync(ms).ConfigureAwait(false);
                ms.Position = 0;
                clone.Content = new StreamContent(ms);

                // Copy the content headers
                if (req.Content.Headers != null)
                    foreach (var h in req.Content.Headers)
                        clone.Content.Headers.Add(h.Key, h.Value);
            }


            clone.Version = req.Version;

            foreach (KeyValuePair<string, object> prop in req.Properties)
                ((System.Collections.Generic.ICollection<KeyValuePair<string, object>>)clone.Properties).Add(prop);

            foreach (KeyValuePair<string, System.Collections.Generic.IEnumerable<string>> header in req.Headers)
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);

            return clone;
        }
    }
}
