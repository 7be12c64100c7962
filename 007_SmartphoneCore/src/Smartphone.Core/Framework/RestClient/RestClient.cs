/*
 * Sends HTTP requests built by IRestRequest objects through one shared HttpClient and reports each
 * outcome in a response object instead of throwing. The constructor builds the handler chain: an
 * HttpClientHandler with automatic decompression and the default proxy, optionally wrapped in a
 * PoisonMessageHandler. It then sets the base address and adds a framework-version header to every
 * request. Both ExecuteAsync overloads send the request, with Droid-specific buffering first, and
 * pass the HttpResponseMessage to the response object's SetResponse. Any exception along the way
 * is stored in ErrorException and never rethrown.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using PoisonIvy.Client;
using Smartphone.Core.Device;

namespace Smartphone.Core.Framework.RestClient {
    public class RestClient : IRestClient {
        public const string DefaultContentType = "application/vnd.pelsaro.msd.v1+json";
        public const string CustomVersionedJsonMediaTypeFormat = "application/vnd.pelsaro.msd.v{0}+json";
        public const string JsonMediaType = "application/json";
        public const string XWWWFormUrlEncodedMediaType = "application/x-www-form-urlencoded";
        public const string FrameworkVersionHeaderKey = "X-FrameworkVersion";
        public const string GzipContentEncoding = "gzip";

        string _platform;

        /// <summary>
        /// Fills the version into the vendor format; for example MediaType(2) yields the same
        /// string as DefaultContentType but with v2 in place of v1.
        /// </summary>
        public static string MediaType(byte version = 1) {
            return string.Format(CustomVersionedJsonMediaTypeFormat, version);
        }

        public RestClient(string baseAddress, bool noPoisonMessageQueue = false, CookieContainer cookieContainer = null, HttpClientHandler handler = null, string poisonMessageQueueUrl = null) {
            if (handler == null)
                handler = new HttpClientHandler();

            // Both deflate and gzip bodies are decompressed by the handler, so response readers
            // see plain content.
            handler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            handler.Proxy = WebRequest.DefaultWebProxy;
            if (cookieContainer != null) {
                handler.CookieContainer = cookieContainer;
            }

            HttpMessageHandler messageHandler = handler;

            // The poison queue address falls back to the base address. The wrapper is skipped when
            // that address is null or empty, or when noPoisonMessageQueue is true.
            var poisonBackupAddress = poisonMessageQueueUrl ?? baseAddress;
            if (!string.IsNullOrEmpty(poisonBackupAddress) && !noPoisonMessageQueue) {
                messageHandler = new PoisonMessageHandler(handler, poisonBackupAddress);
            }

            var _client = new HttpClient(messageHandler);

            if (baseAddress != null)
                _client.BaseAddress = new Uri(baseAddress);
            // Added to the default headers, so every request sent by this client carries the
            // framework version.
            _client.DefaultRequestHeaders.Add(FrameworkVersionHeaderKey, VersionInfo.Instance.FrameworkVersion);
            this._client = _client;
            // Read once per client. If the service request yields null, _platform stays null and
            // the Droid buffering below never runs.
            _platform = ServiceRegistry.RequestService<IDeviceInfoService>()?.Platform;
        }

        readonly HttpClient _client;

        public async Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest restRequest, Smartphone.Core.SAL.Environment environment) {
            var response = new RestResponseReadAsStream<T>();
            try {
                var request = restRequest.GetRequestMessage();

                // On the Droid platform, request content is loaded fully into memory before
                // sending.
                if (_platform == "Droid" && request.Content != null) {
                    await request.Content.LoadIntoBufferAsync();
                }

                var task = _client.SendAsync(request);

                // Errors from sending and from SetResponse both land in the catch below, so the
                // caller always gets a response object back.
                await response.SetResponse(await task, restRequest, environment);
            }
            catch (Exception ex) {
                response.ErrorException = ex;
            }
            return response;
        }

        public async Task<IRestResponse> ExecuteAsync(IRestRequest restRequest, CancellationTokenSource cts = null, SAL.Environment environment = null) {
            var response = new RestResponseReadAsString();
            try {
                var request = restRequest.GetRequestMessage();

                HttpResponseMessage clientResponse = null;

                // With a token source the send can be cancelled. The resulting exception is caught
                // and stored in ErrorException like any other failure.
                if (cts != null) {
                    if (_platform == "Droid" && request.Content != null) {
                        await request.Content.LoadIntoBufferAsync();
                    }
                    clientResponse = await _client.SendAsync(request, cts.Token);
                }
                else {
                    if (_platform == "Droid" && request.Content != null) {
                        await request.Content.LoadIntoBufferAsync();
                    }
                    clientResponse = await _client.SendAsync(request);
                }

                await response.SetResponse(clientResponse, restRequest, environment);
            }
            catch (Exception ex) {
                response.ErrorException = ex;
            }
            return response;
        }
    }
}
