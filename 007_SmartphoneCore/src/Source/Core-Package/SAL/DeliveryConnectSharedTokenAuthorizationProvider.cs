/*
 * Delegates request authorization to a DeliveryConnectEnvironment that is looked up by name from
 * the configuration manager each time it is needed, so token, logon id and authentication state
 * mirror that environment. Requests are prepared by the environment. When a response shows an
 * invalid access token, the token is refreshed, the same request is prepared again and re-sent
 * once through the client made by CreateRestClient. CreateRestClient must therefore run before
 * HandleResponse can retry; until then responses pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Environment =  Smartphone.Core.SAL.Environment;

namespace Smartphone.Core.SAL
{
    public class DeliveryConnectSharedTokenAuthorizationProvider : IEnvironmentAuthorizationProvider
    {
        IRestClient _client;
        
        public string DeliveryConnectEnvironmentName { get; set; }

        /// <summary>
        /// Resolved again on every access as the first DeliveryConnectEnvironment whose
        /// EnvironmentName matches DeliveryConnectEnvironmentName, ignoring case under the current
        /// culture. When none matches, the result is null and the members below do nothing or
        /// report no token and no authentication.
        /// </summary>
        DeliveryConnectEnvironment Envionment
        {
            get
            {
                return ServiceRegistry.RequestInstance<Business.Configuration.IConfigurationManager>().Environments.OfType<DeliveryConnectEnvironment>().FirstOrDefault(e => string.Equals(e.EnvironmentName, DeliveryConnectEnvironmentName, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        public string LogonId
        {
            get
            {
                return Envionment?.GetLogonId();
            }
        }

        #region IEnvironmentAuthorizationProvider Members

        public DeliveryConnectSharedTokenAuthorizationProvider()
        {
            // Created empty and never filled by this class; the environment itself prepares
            // requests.
            AuthParamValues = new Dictionary<string, Tuple<AuthFieldType, object>>();
        }

        public void PrepareRequest(IRestRequest request)
        {
            Envionment?.PrepareRequest(request);
        }

        public void Reset()
        {
           
        }



        public Task RefreshAuthToken()
        {
            return Envionment?.RefreshAuthToken();
        }

        public async Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            // Read once into a local so the check, refresh and re-prepare all act on the same
            // environment instance, since the property looks it up again on each read.
            var environment = Envionment;
            if (environment != null && environment.IsInvalidAccessToken(result) && _client != null)
            {
                // The refresh is awaited before PrepareRequest so the re-sent request carries the
                // new token.
                await environment.RefreshAuthToken();
                environment.PrepareRequest(request);

                // Only one retry is made: the new response is returned as is, even if the token is
                // rejected again.
                result = await _client.ExecuteAsync<T>(request);
            }

            return result;
        }

        public async Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            var environment = Envionment;
            if (environment != null && environment.IsInvalidAccessToken(result) && _client != null)
            {
                await environment.RefreshAuthToken();
                environment.PrepareRequest(request);

                // Same single retry as the generic overload, for responses without a typed body.
                result = await _client.ExecuteAsync(request);
            }

            return result;
        }

        public Task<IRestResponse> Authenticate()
        {
            // Reports success only when the environment exists and already counts as
            // authenticated; no logon request is sent here.
            return (Envionment != null && Envionment.IsAuthenticated) ? Task.FromResult<IRestResponse>(RestResponse.Success) : Task.FromResult<IRestResponse>(RestResponse.Unauthorized);
        }

        public void SetAuthenticated(bool isAuthenticated)
        {
           // do nothing
        }
        public Task<IRestResponse> DeAuthenticate()
        {
            // Reports success without sending any request or changing the environment's state.
            return Task.FromResult<IRestResponse>(RestResponse.Success);
        }

        public bool IsAuthenticated
        {
            get
            {
                return Envionment?.IsAuthenticated ?? false;
            }
        }

        public string Token
        {
            get { return Envionment?.Token; }
        }

        public Dictionary<string, Tuple<AuthFieldType, object>> AuthParamValues { get; }

        public event EventHandler<AuthenticationFailedEventArgs> Failed;
        public event EventHandler Success;

        public IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueBaseUrl)
        {
            // Stored so HandleResponse can re-send requests after a token refresh; a later call
            // replaces the stored client.
            _client = ServiceRegistry.RequireService<IRestClientFactory>().Create(baseUrl,
                noPoisonMessageSupport, null, poisonMessageQueueBaseUrl);

            return _client;
        }
        #endregion
    }
}
