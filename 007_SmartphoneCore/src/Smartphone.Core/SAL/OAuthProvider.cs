/*
 * Acts as an OAuth 2 token-based authorization provider for REST calls. PerformAuthentication
 * posts form-encoded credentials to obtain a token, which PrepareRequest then attaches to outgoing
 * requests. HandleResponse and the private ExecuteRequest overloads detect a 401 invalid_token
 * reply, refresh the token with the stored logon parameters, and retry. UpdateAuthToken turns each
 * token response into provider state: it stores the token, clears it, or reports a failed logon
 * through configured failure handlers or the OnFailed event. Refreshing needs a token from an
 * earlier logon, because that token's refresh_token is sent.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.SAL.MessagingObjects;

using System.Net;

namespace Smartphone.Core.SAL
{
    public class OAuthProvider : EnvironmentAuthorizationProviderBase
    {
        #region Instance variable

        /// <summary>
        /// Current token, swapped with Interlocked.Exchange in the logon and update paths. It is
        /// null while no token from a successful response is held.
        /// </summary>
        OAuth2Token _token;
        /// <summary>
        /// True only while PerformAuthentication's request is outstanding.
        /// </summary>
        bool _logonInProcess = false;
        /// <summary>
        /// Set after the first BadRequest token response and cleared by Reset or by a successful
        /// token, so repeated failed logons are reported to handlers or OnFailed only once.
        /// </summary>
        bool _isUnauthorized = false;

        /// <summary>
        /// Outcome of the last logon, returned by GetAuthorizationState. Refreshes do not update
        /// it.
        /// </summary>
        bool _isAuthorized = false;

        /// <summary>
        /// Remembered from CreateRestClient so every client that ExecuteRequest builds later uses
        /// the same poison-message settings.
        /// </summary>
        bool _noPoisonMessageSupport = false;
        string _poisonMessageQueueBaseUrl;

        /// <summary>
        /// Logon parameters kept so RefreshToken can resend them alongside the refresh grant.
        /// </summary>
        Dictionary<string, Tuple<AuthFieldType, object>> _authParams;
        #endregion

        public override string LogonId { get { return ""; } }

        public override string Token { get { return _token.access_token; } }

        public string AuthMediaType { get; set; }
        public string DeAuthMediaType { get; set; }
        public string AuthContentType { get; set; }
        public System.Net.Http.HttpMethod AuthMethod { get; set; }
        public System.Net.Http.HttpMethod DeAuthMethod { get; set; }
        public string AuthHeaderName { get; set; }
        public bool NoCompression { get; set; }

        /// <summary>
        /// Keyed by the OAuth error code from a BadRequest token response. The listed handlers run
        /// in order in place of raising OnFailed.
        /// </summary>
        public Dictionary<string, List<IDynamicFormActionHandler>> FailureHandlers { get; set; }

        public override IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueBaseUrl)
        {
            _noPoisonMessageSupport = noPoisonMessageSupport;
            _poisonMessageQueueBaseUrl = poisonMessageQueueBaseUrl;
            return base.CreateRestClient(baseUrl, noPoisonMessageSupport, poisonMessageQueueBaseUrl);
        }

        /// <summary>
        /// Adds the header only once a token exists, so requests made before logon go out without
        /// authentication.
        /// </summary>
        public override void PrepareRequest(IRestRequest request)
        {
            if (_token != null)
            {
                request.Authentication = new AuthenticationHeader(AuthHeaderName, _token.access_token);
            }
        }

        public override Task<IRestResponse> PerformAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> authParams)
        {
            _logonInProcess = true;
            _isAuthorized = false;
            _authParams = authParams;

            // Clears any previous token before the new logon, so a stale token is not attached to
            // requests while logon runs.
            Interlocked.Exchange(ref _token, null);

            var request = new XFormRestRequest(url, AuthMethod, AuthContentType);
            // Accepts the configured token media type as a response content type, adding it only
            // if it is absent so it is not duplicated.
            if (!request.AllowedResponseContentTypes.Contains(AuthMediaType))
            {
                request.AllowedResponseContentTypes.Add(AuthMediaType);
            }
            request.DetectPoisonMessage(false);
            request.NoCompression = NoCompression;
            RequestHelpers.BuildRequest(request, authParams);

            // When the request completed without faulting, the continuation runs UpdateAuthToken.
            // It then derives _isAuthorized from whether a token was stored and raises OnSuccess
            // only in that case.
            return ExecuteRequest<OAuth2Token>(request).ContinueWith(t =>
            {
                if (t.IsCompleted && !t.IsFaulted)
                {
                    UpdateAuthToken(t.Result);
                }

                _isAuthorized = _token != null;
                if (_isAuthorized)
                {
                    OnSuccess();
                }
                _logonInProcess = false;
                return (IRestResponse)t.Result;
            });
        }

        public override Task<IRestResponse> PerformDeAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> deAuthParams)
        {
            // Without a DeAuthUrl no server call is made; the token and the authorized state are
            // simply cleared locally.
            if (string.IsNullOrEmpty(DeAuthUrl))
            {
                _token = null;
                _isAuthorized = false;
                return null;
            }
            var request = new RestRequest(DeAuthUrl, DeAuthMethod, DeAuthMediaType);
            request.DetectPoisonMessage(false);
            RequestHelpers.BuildRequest(request, deAuthParams);

            // Sends the current token as the authentication header for the logout request.
            return ExecuteRequest<OAuth2Token>(request, _token).ContinueWith(t =>
            {
                return (IRestResponse)t.Result;
            });
        }

        public override bool GetAuthorizationState()
        {
            return _isAuthorized;
        }

        public override async Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            // Retries only when a token is held and the failure is a 401 carrying invalid_token.
            // The retry goes through ExecuteRequest with the refreshed token, so a null refresh
            // result leaves the original failed response in place.
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                var token = await RefreshToken();
                if (token != null)
                {
                    result = await ExecuteRequest<T>(request, token);
                }
            }
            return result;
        }

        public override async Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                var token = await RefreshToken();
                if (token != null)
                {
                    result = await ExecuteRequest(request, token);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a fresh client per call, attaches the given token under AuthHeaderName, and on a
        /// 401 invalid_token reply refreshes and calls itself with the new token. When called with
        /// no token, as RefreshToken does, the request goes out unchanged and no refresh is
        /// attempted.
        /// </summary>
        private async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request, OAuth2Token token = null)
        {
            var restClient = CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl);
            if (token != null)
            {
                request.Authentication = new AuthenticationHeader(AuthHeaderName, token.access_token);
            }

            request.NoCompression = NoCompression;
            var response = await restClient.ExecuteAsync<T>(request);

            if (!response.IsSuccess() && token != null && IsInvalidAccessToken(response))
            {
                token = await RefreshToken();
                if (token != null)
                {
                    response = await ExecuteRequest<T>(request, token);
                }
            }

            return response;
        }

        private async Task<IRestResponse> ExecuteRequest(IRestRequest request, OAuth2Token token = null)
        {
            var restClient = CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl);
            if (token != null)
            {
                // This overload sets the header scheme to Bearer instead of AuthHeaderName.
                request.Authentication = new AuthenticationHeader("Bearer", token.access_token);
            }

            request.NoCompression = NoCompression;
            var response = await restClient.ExecuteAsync(request);

            if (!response.IsSuccess() && token != null && IsInvalidAccessToken(response))
            {
                token = await RefreshToken();
                if (token != null)
                {
                    response = await ExecuteRequest(request, token);
                }
            }

            return response;
        }

        /// <summary>
        /// Clearing _isUnauthorized means the next BadRequest token response is reported again.
        /// </summary>
        public override void Reset()
        {
            _token = null;
            _isUnauthorized = false;
        }

        /// <summary>
        /// Maps a token response onto provider state. Status 200 stores the returned token, 400
        /// clears it and reports the failure once, and any other status just clears it.
        /// </summary>
        private async Task UpdateAuthToken(IRestResponse<OAuth2Token> tokenResponse)
        {
            if (tokenResponse.StatusCode == HttpStatusCode.OK)
            {
                Interlocked.Exchange(ref _token, tokenResponse.Data);
                _isUnauthorized = false;
            }
            else if (tokenResponse.StatusCode == HttpStatusCode.BadRequest)
            {
                Interlocked.Exchange(ref _token, null);
                if (_isUnauthorized)
                {
                    return;
                }
                _isUnauthorized = true;

                // The reason falls back from the transport exception message, to the OAuth
                // error_description in the JSON body, to a fixed text. For example, a body with
                // error invalid_grant and error_description Bad credentials gives errorCode
                // invalid_grant and that description as the reason.
                string reason = "Logon failed";
                string errorCode = string.Empty;
                if (tokenResponse.ErrorException != null)
                {
                    reason = tokenResponse.ErrorException.Message;
                }
                else if (!string.IsNullOrEmpty(tokenResponse.Content))
                {
                    try
                    {
                        var error = tokenResponse.Content.ParseJsonIgnoreLineInfo();
                        if (error != null)
                        {

                            errorCode = error.Value<string>("error");
                            var desc = error.Value<string>("error_description");
                            if (!string.IsNullOrEmpty(desc))
                            {
                                reason = desc;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        reason = "Unknown error";
                    }
                }

                // errorCode stays empty when the body has no error field, so a handler list
                // registered under the empty key catches those failures.
                if (FailureHandlers != null && FailureHandlers.ContainsKey(errorCode))
                {
                    // Handlers need a running process. Without one nothing is reported, and
                    // OnFailed is not raised either.
                    var process = ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.CurrentProcess;
                    if (process != null)
                    {
                        // Written to the property bag before the context is created, so handlers
                        // and their expressions can read the code and the description.
                        process.PropertyBag.UpdateBag("error_code", errorCode);
                        process.PropertyBag.UpdateBag("error_description", reason);
                        var context = EvaluationContext.Create(process);
                        foreach (var handler in FailureHandlers[errorCode])
                        {
                            var result = await handler.CallHandler(new DynamicFormAction(ActionType.AuthenticationFailed), context);
                            // Any result other than Continue stops the remaining handlers.
                            if (result.Result != HandlerResults.Continue)
                            {
                                break;
                            }

                        }
                    }
                }
                else if (ServiceRegistry.RequestService<TaskManager>().InApplication)
                {
                    // Raised only when TaskManager.InApplication is true and no failure handlers
                    // are registered for the error code.
                    OnFailed(new AuthenticationFailedEventArgs(reason));
                }
            }
            else
            {
                Interlocked.Exchange(ref _token, null);
            }
        }

        public override async Task RefreshAuthToken()
        {
            // Replaces the token with the refresh result, which is null when the refresh was not
            // answered with 200.
            _token = await RefreshToken();
        }

        private async Task<OAuth2Token> RefreshToken()
        {
            // Uses XFormRestRequest's defaults for method and content type, whereas logon applies
            // AuthMethod and AuthContentType.
            var request = new XFormRestRequest(AuthUrl);
            if (!request.AllowedResponseContentTypes.Contains(AuthMediaType))
            {
                request.AllowedResponseContentTypes.Add(AuthMediaType);
            }
            request.NoCompression = NoCompression;
            if (_authParams != null)
            {
                RequestHelpers.BuildRequest(request, _authParams);
            }
            // Requires a current token, because its refresh_token is sent. The refresh_token grant
            // type asks the server for a new access token.
            request.AddParameter("refresh_token", _token.refresh_token);
            request.AddParameter("grant_type", "refresh_token");
            request.DetectPoisonMessage(false);

            // Sent without a token, so no auth header is added and ExecuteRequest does not try to
            // refresh again on a 401.
            var response = await ExecuteRequest<OAuth2Token>(request);
            await UpdateAuthToken(response);
            // UpdateAuthToken has just set _token, so this is the new token or null.
            return _token;
        }

        /// <summary>
        /// True only for a 401 whose WWW-Authenticate header, matched case-insensitively, has a
        /// first value containing invalid_token, such as Bearer error="invalid_token". Any other
        /// 401 returns false and is not retried.
        /// </summary>
        private bool IsInvalidAccessToken(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                var header = response.ResponseMessage.Headers.FirstOrDefault(h => h.Key.Equals("WWW-Authenticate", StringComparison.OrdinalIgnoreCase));

                if (header.Key != null && header.Value != null)
                {
                    var values = header.Value.FirstOrDefault();
                    if ((null != values) && values.Contains("invalid_token"))
                    {
                        return true;
                    }
                }
                else
                {
                    UpdateAuthToken(null);
                }
            }
            return false;
        }
    }
}
