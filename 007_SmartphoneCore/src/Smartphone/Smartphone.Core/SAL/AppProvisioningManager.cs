/*
 * Shared base for the provisioning clients: subclasses supply the service URL, client secret, URL
 * templates and payload mapping, while this class owns the OAuth2 bearer token and sends every
 * request through ExecuteRequest. The first request without a token triggers Authenticate, a
 * client-credentials form post carrying device identity and, when a stored properties file has
 * content, customer and user names; its result sets or clears the token. A 401 whose
 * WWW-Authenticate header mentions invalid_token clears the token, so the next request
 * authenticates again.
 */
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.ProvisioningHandlers;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.DAL;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.MessagingObjects;
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Smartphone.Core.SAL
{
    public abstract class AppProvisioningManager : IAppProvisioningManager
    {
        /// <summary>
        /// Null means no usable token; ExecuteRequest reads it to decide whether to authenticate,
        /// and it is replaced or cleared through Interlocked.Exchange or ClearToken.
        /// </summary>
        protected OAuth2Token _token;
        /// <summary>
        /// Base address given to the REST client factory; each subclass constructor sets it, and
        /// request URLs are relative to it.
        /// </summary>
        protected string _provisioningURL;

        public abstract string ProvisioningFriendlyName { get; }
        public abstract string ClientSecret { get; }
        public abstract string InitialProvisioningUrl { get; }
        public abstract string UpdateProvisioningUrl { get; }
        public abstract string ProcessProvisioningUrl { get; }

        public abstract DataApplication MapApplication(IProvisioningApplication application, string customerName);

        public abstract Task<System.Collections.Generic.List<IProvisioningApplication>> GetApplications(IRestRequest request);
        public abstract Task<IProvisioningApplication> GetProcesses(IRestRequest request);

        public virtual bool UseCompressionOnRequests => true;

        public void ClearToken()
        {
            _token = null;
        }

        /// <summary>
        /// Returns null only when authentication was needed and did not succeed; otherwise it
        /// returns the client's response, successful or not.
        /// </summary>
        protected async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request)
        {
            var loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();

            // Token requests skip this check, which stops Authenticate, itself a caller of this
            // method, from recursing.
            if (_token == null && typeof(T) != typeof(OAuth2Token))
            {
                IRestResponse authRequest = await Authenticate();
                if (!authRequest.IsSuccess())
                    return null;
            }

            var client = ServiceRegistry.RequireService<IRestClientFactory>().Create(_provisioningURL);
            // Without a token, which happens only for the authentication call, the request goes
            // out with no Authorization header.
            if (_token != null)
            {

                loggingHandler.LogMessage(LoggingLevel.Information, $"Provisioning: Request to {_provisioningURL}{request.Url}");

                request.Authentication = new AuthenticationHeader("Bearer", _token.access_token);
            }

            request.DetectPoisonMessage(false);
            request.NoCompression = UseCompressionOnRequests == false;
            var response = await client.ExecuteAsync<T>(request, null);
            // Only an explicit invalid_token rejection drops the token; other failures keep it for
            // later calls.
            if (response.IsSuccess() == false)
            {
                if (IsInvalidAccessToken(response))
                {
                    Interlocked.Exchange(ref _token, null);
                }
            }

            return response;
        }

        /// <summary>
        /// The continuation stores the token and returns the response as IRestResponse so that
        /// ExecuteRequest can test IsSuccess.
        /// </summary>
        private Task<IRestResponse> Authenticate()
        {
            var loggingHandler = ServiceRegistry.RequestService<ILoggingHandler>();
            var request = new XFormRestRequest("authentication");
            request.AllowedResponseContentTypes.Add("application/json");
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("client_secret", ClientSecret);
            var deviceService = ServiceRegistry.RequireService<IDeviceInfoService>();
            request.AddParameter("device_model", Uri.EscapeDataString(deviceService.ModelName));
            request.AddParameter("client_id", Uri.EscapeDataString(deviceService.SerialNumber));
            request.AddParameter("device_platform", Uri.EscapeDataString(deviceService.Platform));
            request.AddParameter("imei", Uri.EscapeDataString(deviceService.IMEI));
            request.DetectPoisonMessage(false);
            // Customer and user names are sent only when this stored JSON file has content, and it
            // must then hold both keys.
            var propresult = ServiceRegistry.RequireService<IStorageProvider>().ReadFile("Default_Provisioning_Properties");
            if (string.IsNullOrEmpty(propresult) == false)
            {
                var props = JToken.Parse(propresult);
                request.AddParameter("customer_name", Uri.EscapeDataString(props["Default_Provisioning_Customer_Name"].Value<string>()));
                request.AddParameter("user_name", Uri.EscapeDataString(props["Default_Provisioning_User_Name"].Value<string>()));
                loggingHandler?.LogMessage(LoggingLevel.Information, $"Provisioning: LogonRequest to {_provisioningURL}{request.Url} for '{Uri.EscapeDataString(props["Default_Provisioning_Customer_Name"].Value<string>())}'/'{Uri.EscapeDataString(props["Default_Provisioning_User_Name"].Value<string>())}'");
            }

            return ExecuteRequest<OAuth2Token>(request).ContinueWith(t =>
            {
                if (t.IsCompleted && t.IsFaulted == false)
                {
                    UpdateAuthToken(t.Result);
                }

                return (IRestResponse)t.Result;
            });
        }

        /// <summary>
        /// Only HTTP 200 installs the returned token; any other status, including other 2xx codes,
        /// clears it.
        /// </summary>
        private void UpdateAuthToken(IRestResponse<OAuth2Token> tokenResponse)
        {
            if (tokenResponse.StatusCode == HttpStatusCode.OK)
            {
                Interlocked.Exchange(ref _token, tokenResponse.Data);
            }
            else
            {
                Interlocked.Exchange(ref _token, null);
            }
        }

        /// <summary>
        /// True only for a 401 with a WWW-Authenticate header, matched case-insensitively, whose
        /// first value contains invalid_token.
        /// </summary>
        private static bool IsInvalidAccessToken(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {

                var header = response.ResponseMessage.Headers.FirstOrDefault(h => h.Key.Equals("WWW-Authenticate", StringComparison.OrdinalIgnoreCase));

                if (header.Key != null && header.Value != null)
                {

                    var headerValue = header.Value.FirstOrDefault();

                    if (headerValue != null && headerValue.Contains("invalid_token"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hook for subclasses to migrate local data for an application; the base does nothing.
        /// </summary>
        public virtual void PerformUpgrade(IProvisioningApplication application)
        {
        }
    }
}
