/*
 * Cookie-based authentication: the logon request goes through a rest client built on a
 * CookieContainer that this provider owns, and later clients created by the provider reuse that
 * same container. PerformAuthentication discards the container, sends the logon request and, when
 * it completes, sets the authorized flag and raises a success or failure event;
 * GetAuthorizationState reports that flag. Requests get no extra preparation and responses pass
 * through unchanged. Reset clears the flags but keeps the cookies.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.MessagingObjects;

namespace Smartphone.Core.SAL
{
    public class CookieContainerAuthProvider : EnvironmentAuthorizationProviderBase
    {
        #region Vars

        string _token;
        bool _logonInProcess = false;
        bool IsUnauthorized = false;
        bool _isAuthorized = false;
        CookieContainer _cookieContainer;
        bool _noPoisonMessageSupport = false;
        string _poisonMessageQueueBaseUrl = null;

        #endregion

        #region Properties
        public override string Token { get { return _token; } }
        public string AuthMediaType { get; set; }
        public string DeAuthMediaType { get; set; }
        public HttpMethod AuthMethod { get; set; }
        public HttpMethod DeAuthMethod { get; set; }

        /// <summary>
        /// Always an empty string; this provider keeps no logon id.
        /// </summary>
        public override string LogonId { get { return ""; } }

        #endregion

        #region Overrides

        public override IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueBaseUrl)
        {
            // Stored so that ExecuteRequest can build new clients with the same poison-message
            // settings.
            _noPoisonMessageSupport = noPoisonMessageSupport;
            _poisonMessageQueueBaseUrl = poisonMessageQueueBaseUrl;
            // After PerformAuthentication sets the container to null, the next call here, made by
            // ExecuteRequest, creates a fresh one. The logon therefore starts with no old cookies,
            // and later clients share the new container until the next logon.
            if (_cookieContainer == null)
            {
                _cookieContainer = new CookieContainer();
            }
            return ServiceRegistry.RequireService<IRestClientFactory>().Create(baseUrl, noPoisonMessageSupport, _cookieContainer, poisonMessageQueueBaseUrl);
        }
        /// <summary>
        /// Adds nothing to the request; the cookies in the client's container go with it.
        /// </summary>
        public override void PrepareRequest(IRestRequest request)
        {
        }

        /// <summary>
        /// Only the two flags are cleared; the cookie container and the token stay as they are.
        /// </summary>
        public override void Reset()
        {
            _isAuthorized = false;
            _logonInProcess = false;
        }

        public override Task<IRestResponse> PerformAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> authParams)
        {
            _logonInProcess = true;
            _isAuthorized = false;
            _cookieContainer = null;
            RestRequest authRequest = new RestRequest(url, AuthMethod, "application/json");
            // The configured AuthMediaType is added to the response content types the request
            // allows.
            authRequest.AllowedResponseContentTypes.Add(AuthMediaType);
            authRequest.DetectPoisonMessage(false);
            RequestHelpers.BuildRequest(authRequest, authParams);
            authRequest.NoCompression = true;
            return ExecuteRequest(authRequest)
                .ContinueWith<IRestResponse>(t =>
                {
                    // A faulted task skips the flag updates and both events, so _logonInProcess
                    // stays true. The t.Result read at the end then rethrows its exception as an
                    // AggregateException.
                    if (t.IsCompleted && !t.IsFaulted)
                    {
                        IRestResponse response = t.Result;
                        if (t.Result.IsSuccess())
                        {
                            _isAuthorized = true;
                            _logonInProcess = false;
                            OnSuccess();
                        }
                        else
                        {
                            _isAuthorized = false;
                            _logonInProcess = false;
                            OnFailed(new AuthenticationFailedEventArgs()
                            {
                                ErrorMessage = t.Result.ResponseMessage != null ? t.Result.ResponseMessage.ReasonPhrase : "Unknown error"
                            });
                        }
                    }
                    return t.Result;
                });
        }

        public override Task<IRestResponse> PerformDeAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> deAuthParams)
        {
            // The request targets the inherited DeAuthUrl property and the configured DeAuthMethod
            // and DeAuthMediaType. The authorization flags are not changed here.
            RestRequest deAuthRequest = new RestRequest(DeAuthUrl, DeAuthMethod, DeAuthMediaType);
            deAuthRequest.DetectPoisonMessage(false);
            RequestHelpers.BuildRequest(deAuthRequest, deAuthParams);
            return ExecuteRequest<OAuth2Token>(deAuthRequest)
                .ContinueWith<IRestResponse>(t =>
                {
                    return t.Result;
                });
        }

        public override bool GetAuthorizationState()
        {
            return _isAuthorized;
        }

        /// <summary>
        /// Both overloads return the response as a completed task, with no retry or token refresh.
        /// </summary>
        public async override Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            return result;
        }
        public async override Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            return result;
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Each call builds a new client through CreateRestClient, using the inherited BaseUrl and
        /// the stored settings, so every request shares the current cookie container.
        /// </summary>
        async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request)
        {
            return await CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl).ExecuteAsync<T>(request);
        }
        async Task<IRestResponse> ExecuteRequest(IRestRequest request)
        {
            return await CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl).ExecuteAsync(request);
        }

        #endregion
    }
}
