/*
 * Logs on to a configurable endpoint and attaches the token it gets back to later REST requests.
 * PerformAuthentication sends the supplied logon parameters. Its continuation checks an optional
 * success field and then reads the token from the raw body, a response header or a JSON path,
 * raising OnSuccess or OnFailed. PrepareRequest and UpdateToken put the token in a header chosen
 * by AuthHeaderName and CustomAuthHeader, and PrepareRequest also applies the configured
 * RequestParams. When a later response is 401 while a token is held, HandleResponse or
 * ExecuteRequest logs on again with the stored URL and parameters and, if a new token arrives,
 * resends the same request.
 */
using Smartphone.Core.Framework.RestClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Smartphone.Core.Business.Configuration;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers;
using System.Net.Http;
using System.Net;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.SAL
{
    public class BasicTokenAuthProvider : EnvironmentAuthorizationProviderBase
    {
        /// <summary>
        /// Null or empty means no token, so PrepareRequest and UpdateToken add no auth header. The
        /// 401 retry paths run only while this is non-null.
        /// </summary>
        private string _token;
        private bool _logonInProcess;
        /// <summary>
        /// Becomes true only when a logon yields a non-empty token, and GetAuthorizationState
        /// returns it.
        /// </summary>
        private bool _isAuthorized = false;
        private string _url;
        /// <summary>
        /// Captured on each PerformAuthentication so a 401 retry can repeat the same logon. Before
        /// any logon both are null.
        /// </summary>
        private Dictionary<string, Tuple<AuthFieldType, object>> _authParams;
        /// <summary>
        /// Recorded by CreateRestClient so the ExecuteRequest methods can build new clients with
        /// the same poison-message settings.
        /// </summary>
        private bool _noPoisonMessageSupport;
        private string _poisonMessageQueueBaseUrl;

        /// <summary>
        /// Returns an empty string.
        /// </summary>
        public override string LogonId
        {
            get
            {
                return "";
            }
        }
        public override string Token
        {
            get
            {
                return _token;
            }
        }
        public string AcceptType { get; set; }
        public string AuthMediaType { get; set; }
        public string DeAuthMediaType { get; set; }
        public string DefaultContentType { get; set; }
        public HttpMethod AuthMethod { get; set; }
        public HttpMethod DeAuthMethod { get; set; }
        public bool CustomAuthHeader { get; set; }
        public string AuthHeaderName { get; set; }
        public bool NoAuthCompression { get; set; }

        /// <summary>
        /// When true, the whole response body becomes the token and the success-field check is
        /// skipped. A configured TokenHeaderName or TokenBodyPath is still read afterwards and can
        /// overwrite it.
        /// </summary>
        public bool TokenStringInResponseBody { get; set; }
        /// <summary>
        /// A value starting with "$." is treated as a JSONPath; anything else is a top-level
        /// property name.
        /// </summary>
        public string TokenBodyPath { get; set; }
        public string TokenHeaderName { get; set; }
        /// <summary>
        /// Removes the token from the parsed body before SaveTokenBodyHandlers receive it. This
        /// only has an effect when the token comes from TokenBodyPath.
        /// </summary>
        public bool ClearTokenFromResponseObject { get; set; }
        public List<IDynamicFormActionHandler> SaveTokenBodyHandlers { get; set; }
        /// <summary>
        /// Selects a value in the logon response, which the evaluation context tests against
        /// SuccessCondition; a false result counts as a failed logon.
        /// </summary>
        public string SuccessFieldPath { get; set; }
        public Smartphone.Core.Business.Configuration.ConditionBase SuccessCondition { get; set; }
        /// <summary>
        /// On a failed success check, the value at ErrorCodePath is stored in GlobalBucket under
        /// ErrorCodePropertyName. Both must be non-empty.
        /// </summary>
        public string ErrorCodePath { get; set; }
        public string ErrorCodePropertyName { get; set; }
        /// <summary>
        /// Checked only by the non-generic HandleResponse; the generic overload and ExecuteRequest
        /// still re-log on after a 401.
        /// </summary>
        public bool ManuallyHandleAuthorizationFailure { get; set; }
        /// <summary>
        /// Each generator is evaluated in the default evaluation context every time a request is
        /// built, so values can change between requests. Duplicate names make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public List<Tuple<string, AuthFieldType, IPropertyGenerator>> RequestParams { get; set; }

        public override IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueBaseUrl)
        {
            _noPoisonMessageSupport = noPoisonMessageSupport;
            _poisonMessageQueueBaseUrl = poisonMessageQueueBaseUrl;
            return base.CreateRestClient(baseUrl, noPoisonMessageSupport, poisonMessageQueueBaseUrl);
        }

        /// <summary>
        /// Uses UpdateHeader rather than AddHeader because the request already carries the old
        /// token from its first send. With no AuthHeaderName the raw token goes in "Authorization".
        /// With CustomAuthHeader it goes in a header named AuthHeaderName. Otherwise AuthHeaderName
        /// is passed as the first argument of an AuthenticationHeader.
        /// </summary>
        private void UpdateToken(IRestRequest request)
        {
            if (!string.IsNullOrEmpty(_token))
            {
                if (string.IsNullOrEmpty(AuthHeaderName))
                {
                    request.UpdateHeader("Authorization", _token);
                }
                else
                {
                    if (CustomAuthHeader)
                        request.UpdateHeader(AuthHeaderName, _token);
                    else
                        request.Authentication = new AuthenticationHeader(AuthHeaderName, _token);
                }
            }
        }

        /// <summary>
        /// Follows the same header rules as UpdateToken but adds headers instead of replacing them.
        /// It then appends the current RequestParams values.
        /// </summary>
        public override void PrepareRequest(IRestRequest request)
        {
            if (!string.IsNullOrEmpty(_token))
            {
                if (string.IsNullOrEmpty(AuthHeaderName))
                {
                    request.AddHeader("Authorization", _token);
                }
                else
                {
                    if (CustomAuthHeader)
                        request.AddHeader(AuthHeaderName, _token);
                    else
                        request.Authentication = new AuthenticationHeader(AuthHeaderName, _token);
                }
            }

            // Add request params
            if(RequestParams != null && RequestParams.Any() && request is RestRequest r)
            {
                var context = Smartphone.Core.Business.DynamicForms.EvaluationContext.Default();
                var ap = RequestParams.ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3)));

                RequestHelpers.BuildRequest(r, ap);
            }
        }

        public override void Reset()
        {
            _isAuthorized = false;
            _logonInProcess = false;
        }

        /// <summary>
        /// Resets all logon state before sending, so a failure leaves the provider unauthorized
        /// with no token.
        /// </summary>
        public override Task<IRestResponse> PerformAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> authParams)
        {
            _url = url;
            _authParams = authParams;
            _logonInProcess = true;
            _isAuthorized = false;
            // Clearing the token also stops ExecuteRequest from starting another logon if this
            // logon request itself comes back 401, because that path requires a non-null token.
            Interlocked.Exchange(ref _token, null);
            var request = new RestRequest(url, AuthMethod, "application/json");
            request.ContentType = AuthMediaType;
            // Makes sure AuthMediaType is accepted as a response content type for the logon
            // response.
            if (!request.AllowedResponseContentTypes.Contains(AuthMediaType))
            {
                request.AllowedResponseContentTypes.Add(AuthMediaType);
            }

            request.NoCompression = NoAuthCompression;

            request.DetectPoisonMessage(false);
            RequestHelpers.BuildRequest(request, authParams);
            // suppressRequestParams is true, so RequestParams are not added to the logon request.
            var task = ExecuteRequest(request, true);
            return task.ContinueWith(
                t => 
                {
                    // A faulted request skips all state changes and events; t.Result at the end
                    // then rethrows its exception wrapped in an AggregateException.
                    if(t.IsCompleted && !t.IsFaulted)
                    {
                        var r = t.Result;
                        if (t.Result.IsSuccess())
                        {
                            var context = Smartphone.Core.Business.DynamicForms.EvaluationContext.Default();
                            if (TokenStringInResponseBody)
                            {
                                _token = r.Content;
                            }
                            else if(!string.IsNullOrEmpty(SuccessFieldPath))
                            {
                                // The success check runs only when the body is not itself the
                                // token.
                                var contentObj = r.Content.ParseJsonIgnoreLineInfo();
                                var successVal = contentObj.SelectToken(SuccessFieldPath);
                                if(!context.Evaluate(SuccessCondition, successVal))
                                {
                                    // Failure
                                    if (!string.IsNullOrEmpty(ErrorCodePath) && !string.IsNullOrEmpty(ErrorCodePropertyName))
                                    {
                                        ServiceRegistry.RequestService<GlobalBucket>().AddItem(ErrorCodePropertyName, contentObj.SelectToken(ErrorCodePath));
                                    }

                                    _isAuthorized = false;
                                    _logonInProcess = false;
                                    OnFailed(new AuthenticationFailedEventArgs() { ErrorMessage = t.Result.ResponseMessage != null ? t.Result.ResponseMessage.ReasonPhrase : "Unknown error" });
                                    return t.Result;
                                }
                            }

                            // Stays null unless the token is read through TokenBodyPath, so
                            // SaveTokenBodyHandlers run only in that case.
                            JObject returnObj = null;

                            if (!string.IsNullOrEmpty(TokenHeaderName))
                            {
                                // get header value
                                r.ResponseMessage.Headers.TryGetValues(TokenHeaderName, out var headerVals);

                                // Only the first value of the header is used. A missing header
                                // leaves _token as it was, which is null unless the raw body set
                                // it.
                                if (headerVals?.FirstOrDefault() is string headerVal)
                                    _token = headerVal;
                            }
                            else if(!string.IsNullOrEmpty(TokenBodyPath))
                            {
                                // get body value
                                returnObj = r.Content.ParseJsonIgnoreLineInfo();
                                if(returnObj != null)
                                {
                                    // Example: for "$.data.access_token" the token is the string
                                    // at that path. Its Parent is the access_token property, so
                                    // removing the Parent deletes that property from the data
                                    // object.
                                    if (TokenBodyPath.StartsWith("$."))
                                    {
                                        var t1 = returnObj.SelectToken(TokenBodyPath);
                                        if (t1 != null)
                                        {
                                            _token = t1.ToString();

                                            if (ClearTokenFromResponseObject)
                                            {
                                                t1.Parent.Remove();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A missing property gives null here, which leads to the
                                        // failure branch below.
                                        _token = returnObj.Value<string>(TokenBodyPath);
                                        if(ClearTokenFromResponseObject)
                                        {
                                            returnObj.Remove(TokenBodyPath);
                                        }
                                    }
                                }
                            }

                            // Success depends only on having a non-empty token, whichever source
                            // produced it.
                            if (!string.IsNullOrEmpty(_token))
                            {
                                _isAuthorized = true;
                                _logonInProcess = false;

                                // Save other values in the body
                                if(returnObj != null && SaveTokenBodyHandlers != null)
                                {
                                    // The handlers read the parsed body, with the token already
                                    // removed if ClearTokenFromResponseObject is set, through the
                                    // shared context.
                                    context.SetActionData(returnObj);
                                    foreach(var handler in SaveTokenBodyHandlers)
                                    {
                                        handler.CallHandler(new Business.Configuration.Actions.DynamicFormAction(Business.Configuration.Actions.ActionType.AuthenticationSuccess), context);
                                    }
                                }

                                OnSuccess();
                            }
                            else
                            {
                                _isAuthorized = false;
                                _logonInProcess = false;
                                OnFailed(new AuthenticationFailedEventArgs() { ErrorMessage = t.Result.ResponseMessage != null ? t.Result.ResponseMessage.ReasonPhrase : "Unknown error" });
                            }
                        }
                        else
                        {
                            // A non-success HTTP status; the response's ReasonPhrase becomes the
                            // error message.
                            _isAuthorized = false;
                            _logonInProcess = false;
                            OnFailed(new AuthenticationFailedEventArgs() { ErrorMessage = t.Result.ResponseMessage != null ? t.Result.ResponseMessage.ReasonPhrase : "Unknown error" });
                        }
                    }

                    return t.Result;
                });
        }

        public override void SetAuthenticated(bool isAuthenticated)
        {
            if (!_isAuthorized)
            {
                _isAuthorized = false;
            }
        }

        /// <summary>
        /// With DeAuthUrl set, the logoff request goes out and authorization is cleared only after
        /// it completes. Without it, authorization is cleared at once and a success response is
        /// returned with no network call. _token is left as it was.
        /// </summary>
        public override Task<IRestResponse> PerformDeAuthentication(string url, Dictionary<string, Tuple<AuthFieldType, object>> deAuthParams)
        {
            if (!string.IsNullOrEmpty(DeAuthUrl))
            {
                var request = new RestRequest(DeAuthUrl, DeAuthMethod, DeAuthMediaType);
                request.DetectPoisonMessage(false);
                RequestHelpers.BuildRequest(request, deAuthParams);
                // The default ExecuteRequest adds RequestParams and can re-log on after a 401 here
                // too.
                var task = ExecuteRequest(request);
                return task.ContinueWith(
                    t =>
                    {
                        _isAuthorized = false;
                        return t.Result;
                    });
            }

            _isAuthorized = false;
            return Task.FromResult((IRestResponse)RestResponse.Success);
        }

        public override bool GetAuthorizationState()
        {
            return _isAuthorized;
        }

        /// <summary>
        /// On a 401 while a token is held, this overload logs on again with the stored values,
        /// swaps the token with UpdateToken and resends once. Unlike the non-generic overload, it
        /// does not check ManuallyHandleAuthorizationFailure.
        /// </summary>
        public override async Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                await PerformAuthentication(_url, _authParams);

                if (!string.IsNullOrEmpty(_token))
                {
                    UpdateToken(request);
                    result = await ExecuteRequest<T>(request);
                }
            }

            return result;
        }

        public override async Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            if(ManuallyHandleAuthorizationFailure)
            {
                // Don't automatically handle the authentication failure, let the calling app handle it.
                return result;
            }
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                await PerformAuthentication(_url, _authParams);

                if (!string.IsNullOrEmpty(_token))
                {
                    UpdateToken(request);
                    // This resend goes through ExecuteRequest, which can itself log on once more
                    // if the retried request also returns 401.
                    result = await ExecuteRequest(request);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a new client for each call and does not retry on 401; retrying is left to the
        /// generic HandleResponse.
        /// </summary>
        private async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request)
        {
            var client = CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl);

            // Add request params
            if (RequestParams != null && RequestParams.Any() && request is RestRequest r)
            {
                var context = Smartphone.Core.Business.DynamicForms.EvaluationContext.Default();
                var ap = RequestParams.ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3)));

                RequestHelpers.BuildRequest(r, ap);
            }

            return await client.ExecuteAsync<T>(request);
        }

        private async Task<IRestResponse> ExecuteRequest(IRestRequest request, bool suppressRequestParams = false)
        {
            var client = CreateRestClient(BaseUrl, _noPoisonMessageSupport, _poisonMessageQueueBaseUrl);

            // Add request params
            if (!suppressRequestParams && RequestParams != null && RequestParams.Any() && request is RestRequest r)
            {
                var context = Smartphone.Core.Business.DynamicForms.EvaluationContext.Default();
                var ap = RequestParams.ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3)));

                RequestHelpers.BuildRequest(r, ap);
            }

            var result = await client.ExecuteAsync(request);

            // When the token is null this condition is false. That holds during a logon, since
            // PerformAuthentication clears the token first, so a 401 from the logon request does
            // not recurse.
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                await PerformAuthentication(_url, _authParams);

                if (!string.IsNullOrEmpty(_token))
                {
                    // PrepareRequest puts the new token on the same request object and reapplies
                    // RequestParams before the single resend on the same client.
                    PrepareRequest(request);
                    result = await client.ExecuteAsync(request);
                }
            }

            return result;
        }

        /// <summary>
        /// Only HTTP 401 triggers a new logon; other statuses, including 403, are returned
        /// unchanged.
        /// </summary>
        private static bool IsInvalidAccessToken(IRestResponse response)
        {
            return response.StatusCode == HttpStatusCode.Unauthorized;
        }
    }
}
