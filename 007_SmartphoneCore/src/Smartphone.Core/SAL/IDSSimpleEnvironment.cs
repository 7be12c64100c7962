/*
 * Obtains OAuth2 bearer tokens through an IAuthProvider, attaches them to outgoing REST requests
 * and renews them when the server rejects them. Logon leads to Authenticate, which stores the
 * token through UpdateAuthToken; that method also reads the token's claims to set the user name
 * and, if enabled, property bag values. PrepareRequest, both HandleResponse overloads and both
 * ExecuteRequest overloads share the _token field and call RefreshToken, which lets only one
 * refresh request run at a time and then publishes the new token. The class also builds reference
 * data URLs and push notification requests, and those requests need FlagSessionCreated to have run
 * after logon. A separate scheduled LoggingTask polls the server for a logging level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Device;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.SAL.MessagingObjects;

namespace Smartphone.Core.SAL
{
    /// <summary>
    /// Session state sits in private fields: the current token, a logon-in-progress flag, the
    /// shared refresh task and a session-created flag. Logon, Logoff and the request paths read and
    /// replace these fields.
    /// </summary>
    public class IDSSimpleEnvironment : Environment, IIDSSettingsProvider
    {
        public string DeAuthUrl { get; set; }
        public bool NoCompressionOnAuth { get; set; }
        public string NotificationRegistrationUrl { get; set; }

        public string DeleteNotificationRegistrationUrl { get; set; }

        public string IdentityServerUrl { get; set; }
        public string IdentityServerClient { get; set; }
        public string IdentityServerSecret { get; set; }
        /// <summary>
        /// These scopes are joined with spaces for the refresh request's scope parameter, so a null
        /// list here makes string.Join throw during a refresh.
        /// </summary>
        public List<string> IdentityServerScopes { get; set; }
        public string IdentityServerTokenRefreshUrl { get; set; }
        /// <summary>
        /// When true, every claim in the access token is written into the current dynamic form
        /// process's property bag each time a token is stored.
        /// </summary>
        public bool ExpandAllScopesIntoPropertyBag { get; set; }
        /// <summary>
        /// Maps a claim name to a different property bag key. Claims that have no entry here keep
        /// their own name as the key.
        /// </summary>
        public Dictionary<string, string> ScopePropertyMap { get; set; }
        public string PasswordEncryptionSharedSecret { get; set; }

        public override bool RequiresLogonDetails => false;
        public override bool CustomNotificationRegistration => true;

        /// <summary>
        /// A fixed salt for the key derivation in EncryptPassword. Every call uses it, so the same
        /// shared secret always derives the same AES key.
        /// </summary>
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SALT_VALUE!");

        public override RestRequest CreateRequest(string url, HttpMethod method, byte version, string userName = null, string location = null, string sessionId = null)
        {
            // No session, user or location headers are added here. The bearer header is added
            // later by PrepareRequest or ExecuteRequest.
            return new RestRequest(url, method, RestClient.MediaType(version));
        }

        public override string GetLogonId()
        {
            // The user name comes from the credential store. GetUserNameFromToken may overwrite it
            // with the token's "name" claim after each successful logon or refresh.
            if (UserCredentials.ContainsKey("DCE_UserName"))
            {
                return UserCredentials["DCE_UserName"];
            }

            ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"No username found in user credentials - total credentials = {UserCredentials.Count}");
            return string.Empty;
        }

        public override Task<IRestResponse> Logon()
        {
            // In out-of-comms mode the user is marked authenticated and the success event fires
            // without any network call, so code that needs a real token must check HasToken.
            if (InOutOfCommsMode)
            {
                IsAuthenticated = true;
                IsUnauthorized = false;
                FireAuthenticationSuccess();
                return Task.FromResult<IRestResponse>(RestResponse.Success);
            }
            IsUnauthorized = false;
            // Clears the force-logoff guard so that a new session can raise the
            // unrefreshable-token event again.
            _unrefreshableTokenForceLogoff = false;

            if (UserCredentials.ContainsKey("DCE_UserName"))
            {
                // The indexer throws if the location, password or custom data key is missing, even
                // when the user name key is present.
                return Authenticate(UserCredentials["DCE_UserName"], UserCredentials["DCE_Location"], UserCredentials["DCE_Password"], UserCredentials["DCE_CustomData"]);
            }
            else
            {
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, $"No username found in user credentials - total credentials = {UserCredentials.Count}");
            }
            return null;
        }

        public override async Task RefreshAuthToken()
        {
            // Skips the refresh while a logon is running, because Authenticate has just cleared
            // _token and is about to replace it.
            if (_token != null && !_logonInProcess && IsAuthenticated)
            {
                _token = await RefreshToken();
            }
        }

        /// <summary>
        /// Guard for ForceLogoffUnrefreshableToken, so the forced-logoff event is raised at most
        /// once per logon.
        /// </summary>
        private bool _unrefreshableTokenForceLogoff;
        private readonly object _refreshTokenLock = new object();
        /// <summary>
        /// The in-flight refresh, shared by every caller that asks for a refresh while it runs. The
        /// continuation sets it back to null when the refresh finishes.
        /// </summary>
        private Task<OAuth2Token> _refreshTokenTask;
        private bool _logonInProcess;
        private OAuth2Token _token;
        private IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// Set by FlagSessionCreated and cleared by Logoff. Both notification request builders
        /// return null while this is false.
        /// </summary>
        private bool _sessionCreated;

        public override async Task<IRestResponse> Logoff(string customData = null)
        {
            if (InOutOfCommsMode)
            {
                return RestResponse.Success;
            }

            // The session flag is cleared before the token check, so notification requests stop
            // even when there is no token to log off with.
            _sessionCreated = false;

            if (_token != null)
            {
                var deviceInfoService = ServiceRegistry.RequireService<IDeviceInfoService>();
                var data = new JObject
                {
                    { "DeviceSerialNumber", deviceInfoService.SerialNumber },
                };

                if (!string.IsNullOrEmpty(customData))
                {
                    data.Add("CustomData", customData);
                }

                // DeAuthUrl falls back to "api/auth/exit". The request carries the device serial
                // number and, when given, the custom data.
                var request = new RestRequest(DeAuthUrl ?? "api/auth/exit", HttpMethod.Post, RestClient.MediaType(1))
                {
                    NoCompression = NoCompressionOnAuth
                };
                request.DetectPoisonMessage(false);

                request.Content = data.ToString();
                // The exit call goes out with the current token, so a 401 with invalid_token can
                // trigger a refresh and a retry before the token is dropped.
                var logoffResponse = await ExecuteRequest<OAuth2Token>(request, _token);
                // The token is cleared whatever the exit call returned, so the device treats
                // itself as logged off locally.
                System.Threading.Interlocked.Exchange(ref _token, null);

                var authProvider = ServiceRegistry.RequestService<IAuthProvider>();
                if (authProvider != null)
                {
                    await authProvider.LogoffAsync(this);
                }

                return logoffResponse;
            }
            // Null means no server call was made because no token was held.
            return null;
        }

        public override bool RequiresLogon
        {
            // Logon is needed only when there is no token, no logon is already running and a user
            // name is stored to log on with.
            get { return _token == null && !_logonInProcess && UserCredentials.ContainsKey("DCE_UserName"); }
        }

        public override string GetLocationReferenceDataUrl(string entityName)
        {
            return string.Format("api/locationreferencedata/{0}/{1}", UserCredentials["DCE_Location"], entityName);
        }

        public override string GetReferenceDataUrl(string entityName)
        {
            return string.Format("api/referencedata/{0}", entityName);
        }

        public override string GetPagedLocationReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            // Picks "&" when entityName already has a query string. For example, "Items?x=1" with
            // lastModified 5 gives
            // "api/locationreferencedata/{location}/Items?x=1&lastUpdateId=5&take=100".
            return string.Format("api/locationreferencedata/{0}/{1}{4}lastUpdateId={2}&take={3}", UserCredentials["DCE_Location"], entityName, lastModified, pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetPagedReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            return string.Format("api/referencedata/{0}{3}lastUpdateId={1}&take={2}", entityName, lastModified, pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetDateBoundPagedLocationReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            return string.Format("api/referencedata/{0}/{1}{4}lastModified={2}&take={3}", UserCredentials["DCE_Location"], entityName, lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'"), pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetDateBoundPagedReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            // The 'Z' is a literal suffix. The DateTime is formatted as given, with no conversion
            // to UTC, so callers must pass a UTC value.
            return string.Format("api/referencedata/{0}{3}lastModified={1}&take={2}", entityName, lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'"), pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override void PrepareRequest(IRestRequest request)
        {
            // Without a token the request is sent with no Authorization header.
            if (_token != null)
            {
                request.Authentication = new AuthenticationHeader("Bearer", _token.access_token);
            }
        }

        public override async Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            if (!result.IsSuccess())
            {
                // Retries only when the server reports an invalid token. If the refresh yields no
                // token, the original failed response is returned.
                if (_token != null && IsInvalidAccessToken(result))
                {
                    var refreshTokenResponse = await RefreshToken();
                    if (refreshTokenResponse != null)
                    {
                        // ExecuteRequest attaches the refreshed token and can itself refresh once
                        // more if the retry also fails with invalid_token.
                        result = await ExecuteRequest<T>(request, refreshTokenResponse);
                    }
                }
            }

            return result;
        }

        public override async Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            if (!result.IsSuccess())
            {
                if (_token != null && IsInvalidAccessToken(result))
                {
                    var refreshTokenResponse = await RefreshToken();
                    if (refreshTokenResponse != null)
                    {
                        result = await ExecuteRequest(request, refreshTokenResponse);
                    }
                }
            }

            return result;
        }

        public override bool HasToken => _token != null;

        private async Task<IRestResponse> Authenticate(string user, string location,
            string password, string customData = null)
        {
            _logonInProcess = true;
            // The token is cleared first so that RequiresLogon and RefreshAuthToken see a logon in
            // progress and do not start one of their own.
            System.Threading.Interlocked.Exchange(ref _token, null);

            // The provider receives this instance, so it can read the IdentityServer settings
            // exposed through IIDSSettingsProvider.
            var result = await ServiceRegistry.RequestService<IAuthProvider>().LoginAsync(this);
            _logonInProcess = false;
            // A null token here clears the session and may raise AuthenticationFailed before the
            // error check below raises its own event.
            UpdateAuthToken(result.Token);
            if (_deviceInfoService == null)
            {
                // Cached for CreateNotificationRegistration, which reads it without a null check.
                // A notification registration therefore depends on Authenticate having run at
                // least once.
                _deviceInfoService = ServiceRegistry.RequestService<IDeviceInfoService>();
            }

            if (result.Token == null)
            {  
                // Only a provider error produces the connection message. A plain missing token
                // just returns BadRequest, leaving UpdateAuthToken's event as the only notice.
                if (result.Error)
                {
                    var invalidConnectionMsg = LocaleHelper.GetMessage(AppMessages.InvalidIDSConnectionMessage);
                    FireAuthenticationFailed(new AuthenticationFailedEventArgs(invalidConnectionMsg.Message ?? "Cannot connect to IDS"));
                }
                return RestResponse.BadRequest;
            }

            FireAuthenticationSuccess();
            return RestResponse.Success;
        }

        private async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request, OAuth2Token token = null, bool? noPoisonMessage = null)
        {
            // An explicit argument overrides the environment-wide NoPoisonMessageSupport setting.
            var noPoison = noPoisonMessage ?? NoPoisonMessageSupport;
            var client = ServiceRegistry.RequireService<IRestClientFactory>().Create(BaseUrl, noPoison);

            if (token != null)
            {
                request.Authentication = new AuthenticationHeader("Bearer", token.access_token);
            }

            var result = await client.ExecuteAsync<T>(request);

            // Requests sent without a token, such as the refresh request itself, are never
            // retried. This stops a failed refresh from starting another refresh.
            if (!result.IsSuccess() && token != null)
            {
                if (IsInvalidAccessToken(result))
                {
                    // An unrefreshable token ends the session through the logoff event instead of
                    // a refresh attempt.
                    if (IsUnrefreshableToken(result))
                    {
                        ForceLogoffUnrefreshableToken(result);
                    }
                    else
                    {
                        var refreshTokenResponse = await RefreshToken();
                        if (refreshTokenResponse != null)
                        {
                            // The recursive call retries with the new token. It stops once a
                            // refresh returns null or the server stops returning invalid_token.
                            result = await ExecuteRequest<T>(request, refreshTokenResponse);
                        }
                    }
                }
            }

            return result;
        }

        private async Task<IRestResponse> ExecuteRequest(IRestRequest request, OAuth2Token token = null, bool? noPoisonMessage = null)
        {
            var noPoison = noPoisonMessage ?? NoPoisonMessageSupport;
            var client = ServiceRegistry.RequireService<IRestClientFactory>().Create(BaseUrl, noPoison);

            if (token != null)
            {
                request.Authentication = new AuthenticationHeader("Bearer", token.access_token);
            }

            var result = await client.ExecuteAsync(request);

            if (!result.IsSuccess() && token != null)
            {
                if (IsInvalidAccessToken(result))
                {
                    if (IsUnrefreshableToken(result))
                    {
                        ForceLogoffUnrefreshableToken(result);
                    }
                    else
                    {
                        var refreshTokenResponse = await RefreshToken();
                        if (refreshTokenResponse != null)
                        {
                            result = await ExecuteRequest(request, refreshTokenResponse);
                        }
                    }
                }
            }

            return result;
        }

        private Task<OAuth2Token> RefreshToken()
        {
            // With no token there is no refresh_token to send, so callers get null at once.
            if (_token == null)
            {
                return Task.FromResult<OAuth2Token>(null);
            }

            // Only 1 refresh required at a time.
            lock (_refreshTokenLock)
            {
                // A refresh starts only when none is running and a refresh endpoint is configured.
                // Later callers share the same task.
                if (_refreshTokenTask == null && !string.IsNullOrEmpty(IdentityServerTokenRefreshUrl))
                {
                    var request = new XFormRestRequest(IdentityServerTokenRefreshUrl)
                    {
                        NoCompression = true
                    };
                    request.AllowedResponseContentTypes.Add("application/json");
                    request.AddParameter("client_id", IdentityServerClient);
                    request.AddParameter("client_secret", IdentityServerSecret);
                    request.AddParameter("refresh_token", _token.refresh_token);
                    request.AddParameter("grant_type", "refresh_token");
                    // The scopes are space-joined and then escaped, so ["openid","api"] becomes
                    // "openid%20api".
                    request.AddParameter("scope", Uri.EscapeDataString(string.Join(" ", IdentityServerScopes)));
                    request.DetectPoisonMessage(false);

                    // Executed without a token, so this request cannot recurse into another
                    // refresh when it fails.
                    var task = ExecuteRequest<OAuth2Token>(request)
                        .ContinueWith(r =>
                        {
                            lock (_refreshTokenLock)
                            {
                                // The task is cleared before the token is updated, so a caller
                                // arriving in between starts a fresh refresh instead of reusing
                                // the finished one.
                                _refreshTokenTask = null;
                            }

                            if (r.Result != null)
                            {
                                // A response without data passes null to UpdateAuthToken, which
                                // clears the token and marks the session unauthorized.
                                UpdateAuthToken(r.Result.Data);
                            }

                            // Returns the field, not the response data, so callers receive
                            // whatever token is current, including null after a failed refresh.
                            return _token;
                        });

                    _refreshTokenTask = task;
                }
            }

            // no refresh: the callers await a token and go on without one
            return _refreshTokenTask ?? Task.FromResult<OAuth2Token>(null);
        }

        private bool UpdateAuthToken(OAuth2Token tokenResponse)
        {
            if (tokenResponse != null)
            {
                System.Threading.Interlocked.Exchange(ref _token, tokenResponse);
                IsUnauthorized = false;
                GetUserNameFromToken(tokenResponse);
            }
            else
            {
                System.Threading.Interlocked.Exchange(ref _token, null);
                // Once the session is already marked unauthorized, later failures return early, so
                // AuthenticationFailed fires only once per lapse.
                if (IsUnauthorized)
                {
                    return true;
                }
                IsUnauthorized = true;

                var wasAuthorized = IsAuthenticated;
                IsAuthenticated = false;
                var errorMessage = "Logon failed";
                // The failure event fires only while the task manager reports InApplication.
                // Otherwise the method returns false and raises nothing.
                if (ServiceRegistry.RequestService<Business.Configuration.TaskManager>().InApplication)
                {
                    FireAuthenticationFailed(new AuthenticationFailedEventArgs(errorMessage) { EnvironmentName = EnvironmentName, WasAuthorized = wasAuthorized });
                    return true;
                }
                return false;
            }

            return true;
        }

        private void GetUserNameFromToken(OAuth2Token tokenResponse)
        {
            try
            {
                // The access token is treated as a JWT: three dot-separated parts, with the claims
                // as JSON in the middle part.
                var tokenElements = tokenResponse.access_token.Split('.');
                if (tokenElements.Count() == 3)
                {
                    var payload = tokenElements[1];
                    var jsonBytes = FromBase64WebSafeString(payload);
                    var tokenClaims = JObject.Parse(Encoding.UTF8.GetString(jsonBytes));
                    if (tokenClaims != null)
                    {
                        if (ExpandAllScopesIntoPropertyBag)
                        {
                            // Only wotk off properties in the token if it is populated (ie for logged in users)
                            var dynamicFormSharedViewModel = ServiceRegistry.RequestService<Business.DynamicForms.IDynamicFormViewModelShared>();
                            // Claims are copied only when a form process is active, so a token
                            // stored with no current process writes nothing to the bag.
                            if (dynamicFormSharedViewModel != null && dynamicFormSharedViewModel.CurrentProcess != null)
                            {
                                foreach (var child in tokenClaims.Children())
                                {
                                    if (child is JProperty childProperty)
                                    {
                                        var pb = ScopePropertyMap != null && ScopePropertyMap.ContainsKey(childProperty.Name) ? ScopePropertyMap[childProperty.Name] : childProperty.Name;
                                        var value = GetJValue(childProperty);
                                        dynamicFormSharedViewModel.CurrentProcess.PropertyBag.UpdateBag(pb, value, Business.Configuration.PropertyBag.PropertyBagUpdateType.Default);
                                    }
                                }
                            }

                        }

                        // The "name" claim replaces the stored user name that GetLogonId and
                        // notification registration later read.
                        var name = tokenClaims["name"];
                        if (name != null)
                        {
                            UserCredentials["DCE_UserName"] = name.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure to split, decode or parse the token sets the user name to
                // "DefaultUser" instead of leaving the old one.
                UserCredentials["DCE_UserName"] = "DefaultUser";
            }
        }

        private object GetJValue(JProperty jp)
        {
            object value = null;
            var jt = jp.Value;
            // Arrays and objects are kept as JSON tokens, dates become strings using the current
            // culture, and every other type is read as a string.
            if (jt.Type == JTokenType.Array)
            {
                value = jt.Value<JArray>();
            }
            else if (jt.Type == JTokenType.Object)
            {
                value = jt.Value<JObject>();
            }
            else if (jt.Type == JTokenType.Date)
            {
                value = jt.Value<DateTime>().ToString();
            }
            else
            {
                value = jt.Value<string>();
            }

            return value;
        }

        private byte[] FromBase64WebSafeString(string base64WebSafe)
        {
            int padding;
            // Restores the "=" padding that web-safe base64 leaves out. A length of 10 gives 10 %
            // 4 = 2, so two "=" make 12 characters, while a remainder of 1 can never be valid and
            // throws.
            switch (base64WebSafe.Length % 4)
            {
                case 3:
                    padding = 1;
                    break;
                case 2:
                    padding = 2;
                    break;
                case 0:
                    padding = 0;
                    break;
                default:
                    throw new InvalidOperationException("No more than two padding characters should be present for base64.");
            }

            var sb = new StringBuilder(base64WebSafe, base64WebSafe.Length + padding);
            sb.Append('=', padding);

            return Convert.FromBase64String(sb.ToString());
        }

        public bool IsInvalidAccessToken(IRestResponse response)
        {
            // Only a 401 is examined. Any other failure status is never treated as a token
            // problem.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                var hasInvalidAccessToken = response.ResponseMessage.Headers.FirstOrDefault(h => h.Key.Equals("WWW-Authenticate", StringComparison.OrdinalIgnoreCase));
                // A 401 carrying a WWW-Authenticate header counts as invalid only when its first
                // value contains "invalid_token".
                if (hasInvalidAccessToken.Key != null && hasInvalidAccessToken.Value != null)
                {
                    var value = hasInvalidAccessToken.Value.FirstOrDefault();
                    if (value != null && value.Contains("invalid_token"))
                    {
                        return true;
                    }
                }
                else
                {
                    // A 401 with no WWW-Authenticate header clears the token and marks the session
                    // unauthorized as a side effect, and the method still returns false.
                    UpdateAuthToken(null);
                }
            }

            return false;
        }

        public static bool IsUnrefreshableToken(IRestResponse response)
        {
            if (response.ResponseMessage.Headers.TryGetValues("WWW-Authenticate", out IEnumerable<string> reasons))
            {
                // Only an exact match of the first header value marks the token as unrefreshable;
                // this differs from the substring check in IsInvalidAccessToken.
                if (reasons.FirstOrDefault().Equals("Bearer reason=invalid_token_unrefreshable"))
                {
                    return true;
                }
            }

            return false;
        }

        public void ForceLogoffUnrefreshableToken(IRestResponse response)
        {
            // Raised only inside the application and only once, until Logon resets the guard.
            if (!_unrefreshableTokenForceLogoff && ServiceRegistry.RequestService<Business.Configuration.TaskManager>().InApplication)
            {                  
                ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Error, "Force Logoff - Unrefreshable Token");
                _unrefreshableTokenForceLogoff = true;
                // WasAuthorized is always true here, because the session held a valid token until
                // the server refused to renew it.
                FireAuthenticationFailed(new AuthenticationFailedEventArgs(Business.Configuration.DynamicControlHelpers.CurrentLabel(AppMessages.ForceLogoffLabel)) { EnvironmentName = EnvironmentName, WasAuthorized = true });
            }
        }

        public override void FlagSessionCreated()
        {
            _sessionCreated = true;
        }

        public override IRestRequest CreateNotificationRegistration(IPushNotificationService pns)
        {
            // Out of comms, or before FlagSessionCreated, no request is built and callers get
            // null.
            if (InOutOfCommsMode || !_sessionCreated)
            {
                return null;
            }

            var reg = new NotificationRegistration
            {
                User = UserCredentials.ContainsKey("DCE_UserName") ? UserCredentials["DCE_UserName"] : string.Empty,
                Location = UserCredentials.ContainsKey("DCE_Location") ? UserCredentials["DCE_Location"] : string.Empty,
                Platform = _deviceInfoService.Platform,
                SerialNumber = _deviceInfoService.SerialNumber,
                NotificationToken = pns.NotificationToken,
            };

            // The user and location fall back to empty strings, but the platform and serial number
            // come from the device service cached by Authenticate.
            var request = new RestRequest(NotificationRegistrationUrl, HttpMethod.Post, "application/json")
            {
                Content = reg.SerializeToJsonString(),
                ContentType = RestClient.MediaType(1)
            };
            request.DetectPoisonMessage(false);
            request.AllowedResponseContentTypes.Add(RestClient.MediaType(1));
            return request;
        }

        public override IRestRequest DeleteNotificationRegistration(string notificationRegistrationId)
        {
            if (InOutOfCommsMode || !_sessionCreated)
            {
                return null;
            }

            // DeleteNotificationRegistrationUrl is used as a format string, with the registration
            // id placed at {0}.
            var request = new RestRequest(string.Format(DeleteNotificationRegistrationUrl, notificationRegistrationId), HttpMethod.Delete, "application/json");
            request.DetectPoisonMessage(false);
            return request;
        }

        private string EncryptPassword(string password)
        {
            if (!string.IsNullOrEmpty(PasswordEncryptionSharedSecret))
            {
                int iterations = 300;
                int keyLength = 32;

                // PBKDF2 with 300 iterations derives a 32-byte key, so AES runs with a 256-bit key
                // and the random IV that Aes.Create generates.
                var derivedKey = new Rfc2898DeriveBytes(PasswordEncryptionSharedSecret, Salt, iterations);

                using (var aes = Aes.Create())
                {
                    aes.Key = derivedKey.GetBytes(keyLength);

                    using (var ms = new MemoryStream())
                    {
                        using (var encryptor = aes.CreateEncryptor())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                            {
                                // Disposing the writer closes the crypto stream, which writes the
                                // final padded block. The ciphertext is read only after this block
                                // ends.
                                using (StreamWriter sw = new StreamWriter(cs))
                                {
                                    sw.Write(password);
                                }

                                byte[] iv = aes.IV;
                                byte[] encryptedData = ms.ToArray();

                                // The iteration count is stored with the result so that the
                                // receiving side can derive the same key. BitConverter gives 4
                                // bytes in machine byte order.
                                byte[] iterationBytes = BitConverter.GetBytes(iterations);

                                // The result has the form iterations:IV:ciphertext, with each part
                                // base64-encoded and separated by colons.
                                return $"{Convert.ToBase64String(iterationBytes)}:{Convert.ToBase64String(iv)}:{Convert.ToBase64String(encryptedData)}";
                            }
                        }
                    }
                }
            }

            // No password encryption has been configured so store password as is
            return password;
        }
    }

    /// <summary>
    /// A scheduled task that reads a logging level from the server and applies it as the active log
    /// areas.
    /// </summary>
    public class LoggingTask : Business.Configuration.Tasks.ScheduledTask
    {
        public LoggingTask(int? period)
        {
            // The period is in minutes and defaults to 30 when null.
            PollingPeriod = new TimeSpan(0, period ?? 30, 0);
        }

        public override string TaskId => "LoggingTask";

        public override async Task<bool> PerformSync()
        {
            // Poison message handling is set to Ignore, so a failing call gives a null or empty
            // result and the current log areas stay unchanged.
            var result = await ServiceRegistry.RequestService<IServerApi>().GetObject("api/user/logging", false, PoisonMessageHandlingOptions.Ignore, null, 1, null, null);
            if (result?.Data != null)
            {
                // Set log level based on api response.
                try
                {
                    // The integer is cast straight to LogAreas, so its bits select the log areas.
                    // A missing or non-numeric value leaves them unchanged.
                    var logLevel = (int?)result.Data.Value<int?>("LoggingLevel");
                    if (logLevel.HasValue)
                    {
                        Business.Configuration.LogAreaHelper.SetLogAreas((Business.Configuration.LogAreas)logLevel.Value);
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // Always reports success, so a failed fetch does not mark the task as failed.
            return true;
        }

        /// <summary>
        /// The setters discard their values, so these flags are fixed: the task runs only when the
        /// app is both in the application and authenticated.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get { return false; }
            set {}
        }

        public override bool RequiresInApplication
        {
            get { return false; }
            set {}
        }

        public override bool RequiresInAppAndAuth
        {
            get { return true; }
            set {}
        }
    }


}
