/*
 * Manages an OAuth2 password-grant session for a device client against a REST server. It logs on
 * with the stored credentials, keeps the bearer token, adds it to outgoing requests and refreshes
 * it when the server rejects it. Authenticate and RefreshToken both post form requests to the
 * token endpoint and pass the response to UpdateAuthToken, which stores or clears the token, sets
 * the IsAuthenticated, IsUnauthorized and IsBroken flags, and raises success or failure events.
 * HandleResponse and ExecuteRequest await one shared refresh when a 401 reports invalid_token,
 * then retry with the new token. HandleResponse and the untyped ExecuteRequest also drop the token
 * and mark the environment broken on a 503, or on status 0 when configured to.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Security.Claims;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.RestClient;
using RestClient = Smartphone.Core.Framework.RestClient;
using Smartphone.Core.DAL;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Threading;

namespace Smartphone.Core.SAL
{
    /// <summary>
    /// Builds on the base Environment, whose UserCredentials dictionary (keys DCE_UserName,
    /// DCE_Location, DCE_Password, DCE_CustomData) and IsAuthenticated/IsUnauthorized/IsBroken
    /// flags are read and written throughout.
    /// </summary>
    public class DeliveryConnectEnvironment : Environment
    {
        /// <summary>
        /// The refresh in flight, or null when none is running. Concurrent callers of RefreshToken
        /// receive this same task, so only one refresh request is sent at a time.
        /// </summary>
        private Task<MessagingObjects.OAuth2Token> _refreshTokenTask;
        /// <summary>
        /// Guards both the creation and the clearing of _refreshTokenTask. The refresh continuation
        /// clears the task under this lock too, so a new refresh cannot start while the old one is
        /// still being assigned.
        /// </summary>
        private object _refreshTokenLock = new object();
        /// <summary>
        /// Taken from the user_session_id claim of the latest access token. It stays null when the
        /// claim is missing or is not a valid Guid.
        /// </summary>
        private Guid? _userSessionId;
        private Version _serverVersion;
        /// <summary>
        /// Set once an unrefreshable-token logoff event has fired, so repeated rejections of the
        /// same token raise only one event. Logon resets it.
        /// </summary>
        private bool _unrefreshableTokenForceLogoff;
        /// <summary>
        /// True from the start of Authenticate until its response has been handled. While it is
        /// set, RequiresLogon is false and RefreshAuthToken does nothing.
        /// </summary>
        private bool _logonInProcess;
        /// <summary>
        /// Replaced with Interlocked.Exchange wherever it is set or cleared. Null means no session,
        /// which HasToken, RequiresLogon and RefreshToken all check.
        /// </summary>
        private MessagingObjects.OAuth2Token _token;
        /// <summary>
        /// Fetched lazily on the first Authenticate. CreateNotificationRegistration reads it, so it
        /// depends on a logon having run first.
        /// </summary>
        private IDeviceInfoService _deviceInfoService;
        /// <summary>
        /// Fixed salt for the PBKDF2 key derivation in EncryptPassword.
        /// </summary>
        private static readonly byte[] Salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public override Version ServerVersion
        {
            get { return _serverVersion; }
        }

        /// <summary>
        /// Null when the current token carried no usable session claim.
        /// </summary>
        public override string UserSessionId => _userSessionId?.ToString();

        /// <summary>
        /// Extra logon form fields: each name is paired with a generator that is evaluated at logon
        /// time, and entries that evaluate to null are skipped.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> AuthParams { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>
        /// Token endpoint used by both Authenticate and RefreshToken. When null, the relative path
        /// api/auth/token is used.
        /// </summary>
        public string AuthUrl { get; set; }

        public string DeAuthUrl { get; set; }

        public bool NoCompressionOnAuth { get; set; }

        public string NotificationRegistrationUrl { get; set; }

        public string DeleteNotificationRegistrationUrl { get; set; }

        /// <summary>
        /// Chooses the scope sent on logon and refresh: "openid profile" when true, a fixed scope
        /// string otherwise.
        /// </summary>
        public bool UseOpenIdScope { get; set; }

        /// <summary>
        /// When non-empty, EncryptPassword AES-encrypts the password with a key derived from this
        /// value. When empty, the password is sent as entered.
        /// </summary>
        public string PasswordEncryptionSharedSecret { get; set; }

        /// <summary>
        /// Exposes only the access part; the refresh token stays internal.
        /// </summary>
        public string Token => _token?.access_token;

        public override bool CustomNotificationRegistration => !string.IsNullOrEmpty(NotificationRegistrationUrl);

        /// <summary>
        /// Creates a request with the media type for the given API version. It adds Original*
        /// headers only when a different user is named.
        /// </summary>
        public override RestRequest CreateRequest(string url, HttpMethod method, byte version, string userName = null, string location = null, string sessionId = null)
        {
            var request = new RestRequest(url, method, RestClient.RestClient.MediaType(version));

            // Add extra headers if caching for another user
            var logonUser = GetLogonId();
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(logonUser) && !string.Equals(userName, logonUser, StringComparison.CurrentCultureIgnoreCase))
            {
                // this is caching for a user so its possible this and the logon are different
                request.AddHeader("OriginalUsername", userName);
                request.AddHeader("OriginalLocation", location);
                request.AddHeader("OriginalUserSession", sessionId);
            }

            return request;
        }

        /// <summary>
        /// Returns the stored user name, or an empty string after logging an error when no user
        /// name has been stored.
        /// </summary>
        public override string GetLogonId()
        {
            if (UserCredentials.ContainsKey("DCE_UserName"))
            {
                return UserCredentials["DCE_UserName"];
            }
            else
            {
                var log = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log != null)
                    log.LogMessage(LoggingLevel.Error, string.Format("No username found in user credentials - total credentials = {0}", UserCredentials.Count), null, false);
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike GetLogonId, a missing location is not logged.
        /// </summary>
        public override string GetLocation()
        {
            if (UserCredentials.ContainsKey("DCE_Location"))
                return UserCredentials["DCE_Location"];

            return string.Empty;
        }

        /// <summary>
        /// Starts a fresh password logon from UserCredentials. It returns null rather than a task
        /// when no user name is stored.
        /// </summary>
        public override Task<IRestResponse> Logon()
        {
            // Clearing both flags first lets a new logon raise failure events again and re-arms
            // the unrefreshable-token logoff.
            IsUnauthorized = false; // resetting
            _unrefreshableTokenForceLogoff = false; // resetting
            if (!UserCredentials.ContainsKey("DCE_UserName"))
            {
                var log1 = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log1 != null)
                    log1.LogMessage(LoggingLevel.Error, string.Format("No username found in user credentials - total credentials = {0}", UserCredentials.Count), null, false);

                return null;
            }

            // The location, password and custom-data keys are read here without checking that they
            // exist.
            return Authenticate(UserCredentials["DCE_UserName"], UserCredentials["DCE_Location"], UserCredentials["DCE_Password"], UserCredentials["DCE_CustomData"]);
        }

        /// <summary>
        /// Refreshes only for a live authenticated session that is not mid-logon. A failed refresh
        /// can leave _token null through UpdateAuthToken.
        /// </summary>
        public override async Task RefreshAuthToken()
        {
            if (_token != null && !_logonInProcess && IsAuthenticated)
            {
                _token = await RefreshToken();
            }
        }

        /// <summary>
        /// Posts the device serial number, plus custom data if given, to the logout endpoint with
        /// the current token. Without a token it completes at once with a null response.
        /// </summary>
        public override Task<IRestResponse> Logoff(string customData = null)
        {
            if (_token != null)
            {
                var deviceInfo = ServiceRegistry.RequireService<IDeviceInfoService>();
                var customBody = new JObject { { "DeviceSerialNumber", deviceInfo.SerialNumber } };
                if (!string.IsNullOrEmpty(customData))
                    customBody.Add("CustomData", customData);

                // Auth endpoints can opt out of compression through NoCompressionOnAuth, and
                // poison-message detection is turned off for this call.
                var logoutReq = new RestRequest(DeAuthUrl ?? "api/auth/exit", HttpMethod.Post, RestClient.RestClient.MediaType(1)) { NoCompression = NoCompressionOnAuth };
                logoutReq.DetectPoisonMessage(false);
                logoutReq.Content = customBody.ToString();

                // The response is typed as a token response but is only returned here. _token is
                // not updated or cleared by logoff.
                return ExecuteRequest<MessagingObjects.OAuth2Token>(logoutReq, _token).ContinueWith(t => t.Result as IRestResponse);
            }
            else
                return Task.FromResult((IRestResponse)null);
        }

        /// <summary>
        /// True only when there is no token, no logon is running, and a user name is available to
        /// log on with. A broken state, which clears _token, therefore leads back here.
        /// </summary>
        public override bool RequiresLogon
        {
            get { return _token == null && !_logonInProcess && UserCredentials.ContainsKey("DCE_UserName"); }
        }

        public override string GetLocationReferenceDataUrl(string entityName)
        {
            // Example: location "L1" and entity "items" give api/locationreferencedata/L1/items.
            return $"api/locationreferencedata/{UserCredentials["DCE_Location"]}/{entityName}";
        }

        public override string GetReferenceDataUrl(string entityName)
        {
            return $"api/referencedata/{entityName}";
        }

        public override string GetPagedLocationReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            // Appends paging parameters with '&' when entityName already has a query string,
            // otherwise with '?'. Example: "items?type=1", 42 gives
            // .../items?type=1&lastUpdateId=42&take=100.
            return $"api/locationreferencedata/{UserCredentials["DCE_Location"]}/{entityName}{(entityName.Contains("?") ? "&" : "?")}lastUpdateId={lastModified}&take={pageSize}";
        }

        public override string GetPagedReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            return $"api/referencedata/{entityName}{(entityName.Contains("?") ? "&" : "?")}lastUpdateId={lastModified}&take={pageSize}";
        }

        public override string GetDateBoundPagedLocationReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            // The date is formatted as given to ten-millionths of a second, with 'Z' appended as a
            // literal and no conversion to UTC. Example: 2020-01-02 03:04:05 gives
            // 20200102030405.0000000Z.
            return $"api/referencedata/{UserCredentials["DCE_Location"]}/{entityName}{(entityName.Contains("?") ? "&" : "?")}lastModified={lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'")}&take={pageSize}";
        }
        public override string GetDateBoundPagedReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            return $"api/referencedata/{entityName}{(entityName.Contains("?") ? "&" : "?")}lastModified={lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'")}&take={pageSize}";
        }

        /// <summary>
        /// Stamps the current bearer token onto a request. Requests sent while no token is held go
        /// out without authentication.
        /// </summary>
        public override void PrepareRequest(IRestRequest request)
        {
            if (_token != null)
            {
#pragma warning disable 618
                request.Authentication = new AuthenticationHeader("Bearer", _token.access_token);
#pragma warning restore 618
            }
        }

        /// <summary>
        /// Post-processes a typed response. On an invalid_token 401 it awaits the shared refresh
        /// and resends with the new token. If the refresh yields null, the original failure is
        /// returned.
        /// </summary>
        public override async Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // IsInvalidAccessToken runs only when a token is held. Its side effect on a 401 with
            // no WWW-Authenticate header, which marks the environment broken, therefore applies
            // only then.
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                var token = await RefreshToken();
                if (token != null)
                {
                    // retry once
                    result = await ExecuteRequest<T>(request, token);
                }
            }
            else if (result.StatusCode == HttpStatusCode.ServiceUnavailable || ((int)result.StatusCode == 0 && configurationManager != null && configurationManager.RetryLogonForCommsIssue))
            {
                var log = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log != null)
                    log.LogMessage(LoggingLevel.Error, string.Format("StatusCode: {0} - Unexpected disconnection for {1}. result {2}", result.StatusCode, request.Url, result.ErrorException?.Message), null, false);
                // Dropping the token makes RequiresLogon true again, so the next logon check
                // starts a new session rather than reusing a dead one.
                Interlocked.Exchange(ref _token, null);
                IsBroken = true;
                IsAuthenticated = false;
                IsUnauthorized = false;
            }
            return result;
        }

        /// <summary>
        /// Untyped twin of the method above, with the same refresh-and-retry and disconnection
        /// handling.
        /// </summary>
        public override async Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            if (!result.IsSuccess() && _token != null && IsInvalidAccessToken(result))
            {
                var token = await RefreshToken();
                if (token != null)
                {
                    // retry once
                    result = await ExecuteRequest(request, token);
                }
            }
            else if (result.StatusCode == HttpStatusCode.ServiceUnavailable || ((int)result.StatusCode == 0 && configurationManager != null && configurationManager.RetryLogonForCommsIssue))
            {
                var log = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log != null)
                    log.LogMessage(LoggingLevel.Error, string.Format("StatusCode: {0} - Unexpected disconnection for request {1}. result {2}", result.StatusCode, request.Url, result.ErrorException?.Message), null, false);

                Interlocked.Exchange(ref _token, null);
                IsBroken = true;
                IsAuthenticated = false;
                IsUnauthorized = false;
            }
            return result;
        }

        public override bool HasToken
        {
            get { return _token != null; }
        }

        /// <summary>
        /// Reads a claim from the access token without validating its signature. It returns null
        /// when there is no token, the claim is absent, or the token cannot be parsed.
        /// </summary>
        public override string GetCustomClaim(string claimName)
        {
            try
            {
                JwtSecurityToken jwt;
                if (_token != null && (jwt = new JwtSecurityToken(_token.access_token)) != null)
                {
                    Claim claim = jwt.Claims.FirstOrDefault(c => c.Type == claimName);
                    if (claim != null)
                    {
                        return claim.Value;
                    }
                }
            }
            catch (Exception)
            { return null; }

            return null;
        }

        /// <summary>
        /// Sends the password-grant request with credentials, device details, configuration and
        /// version information. The continuation applies the response through UpdateAuthToken and
        /// then clears _logonInProcess.
        /// </summary>
        private Task<IRestResponse> Authenticate(string user, string location, string password, string customData = null)
        {
            _logonInProcess = true;
            if (_deviceInfoService == null)
            {
                _deviceInfoService = ServiceRegistry.RequestService<IDeviceInfoService>();
            }

            // Clearing the token first makes RefreshToken return null for the whole logon.
            // Concurrent 401s therefore cannot start a refresh with the old refresh token.
            Interlocked.Exchange(ref _token, null);
            var logonReq = new XFormRestRequest(AuthUrl ?? "api/auth/token") { NoCompression = NoCompressionOnAuth };
            logonReq.AllowedResponseContentTypes.Add("application/json");

            string clientId = ClientId ?? "mobileclient";
            string clientSecret = ClientSecret ?? "CLIENT_SECRET_PLACEHOLDER";
            // Must run before the escaping below, because the encrypted form contains characters
            // such as ':' and '/' that need escaping in a form body.
            password = EncryptPassword(password);

            logonReq.AddParameter("client_id", System.Uri.EscapeDataString(clientId));
            logonReq.AddParameter("client_secret", System.Uri.EscapeDataString(clientSecret));
            logonReq.AddParameter("username", System.Uri.EscapeDataString(user));
            logonReq.AddParameter("deliveryconnectlocation", System.Uri.EscapeDataString(location));
            logonReq.AddParameter("password", System.Uri.EscapeDataString(password));

            if (_deviceInfoService != null)
            {
                logonReq.AddParameter("serialnumber", System.Uri.EscapeDataString(_deviceInfoService.SerialNumber));
                logonReq.AddParameter("hardwareid", System.Uri.EscapeDataString(_deviceInfoService.HardwareId));

                var imei = _deviceInfoService.IMEI;
                if (!string.IsNullOrEmpty(imei))
                    logonReq.AddParameter("imei", System.Uri.EscapeDataString(imei));

                logonReq.AddParameter("modelname", System.Uri.EscapeDataString(_deviceInfoService.ModelName));
                logonReq.AddParameter("osversion", System.Uri.EscapeDataString(_deviceInfoService.OSVersion));
                logonReq.AddParameter("platform", System.Uri.EscapeDataString(_deviceInfoService.Platform));
            }

            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            if (configManager != null)
            {
                logonReq.AddParameter("config", configManager.ConfigurationVersion);
                logonReq.AddParameter("configName", configManager.CurrentApplication.Name);
            }
            logonReq.AddParameter("dcappversion", System.Uri.EscapeDataString(VersionInfo.Instance.FrameworkVersion));

            logonReq.AddParameter("grant_type", "password");
            logonReq.AddParameter("scope", UseOpenIdScope ? System.Uri.EscapeDataString("openid profile") : "http://localhost/demo");
            // Round-trip "O" format keeps the device's local offset, for example
            // 2020-01-02T03:04:05.0000000+01:00.
            logonReq.AddParameter("logonTime", System.Uri.EscapeDataString(DateTimeOffset.Now.ToString("O")));
            logonReq.DetectPoisonMessage(false);
            if (!string.IsNullOrEmpty(customData))
                logonReq.AddParameter("customdata", System.Uri.EscapeDataString(customData));

            // Each value comes from EvaluationContext.Default(), so it reflects the state at logon
            // time rather than when AuthParams was set.
            if (AuthParams != null && AuthParams.Any())
            {
                var evalContext = EvaluationContext.Default();
                foreach (var item in AuthParams)
                {
                    var value = evalContext.GetValue(item.Item2);
                    if (value != null)
                        logonReq.AddParameter(item.Item1, System.Uri.EscapeDataString(value.ToString()));
                }
            }

            var notificationService = ServiceRegistry.RequestService<IPushNotificationService>();
            var token = notificationService?.NotificationToken;
            if (!string.IsNullOrEmpty(token))
            {
                logonReq.AddParameter("notificationToken", token);
            }

            // remove the cached copy of the token as we need a new token now and can use the offline cache instead
            var storageprovider = ServiceRegistry.RequestService<IStorageProvider>();
            // The storage provider is used without a null check, so it must be registered before a
            // logon.
            storageprovider.DeleteFile("Restricted_Token", false, true);


            // The request is sent without a token, so ExecuteRequest never tries to refresh on
            // this call.
            return ExecuteRequest<MessagingObjects.OAuth2Token>(logonReq).ContinueWith(t => {

                // On a faulted task UpdateAuthToken is skipped, and reading t.Result below
                // rethrows the fault to the caller of Logon.
                if (t.IsCompleted && !t.IsFaulted)
                {
                    UpdateAuthToken(t.Result);
                }
                // Cleared even on failure, so RequiresLogon can report true again and allow
                // another attempt.
                _logonInProcess = false;

                return t.Result as IRestResponse;
            });
        }

        /// <summary>
        /// Creates a fresh client per call from the registered factory. When a token is passed, a
        /// rejected token either forces a logoff, if it is unrefreshable, or is refreshed and the
        /// request is sent again.
        /// </summary>
        private async Task<IRestResponse<T>> ExecuteRequest<T>(IRestRequest request, MessagingObjects.OAuth2Token token = null)
        {
            var factory = ServiceRegistry.RequireService<IRestClientFactory>();
            var client = factory.Create(BaseUrl, NoPoisonMessageSupport, null, PoisonMessageQueueBaseUrl);

            if (token != null)
            {
#pragma warning disable 618
                request.Authentication = new AuthenticationHeader("Bearer", token.access_token);
#pragma warning restore 618
            }

            var result = await client.ExecuteAsync<T>(request);
            // Order matters: a response headed "Bearer reason=invalid_token_unrefreshable" also
            // contains invalid_token, so it passes IsInvalidAccessToken first and is then diverted
            // by IsUnrefreshableToken.
            if (!result.IsSuccess() && token != null && IsInvalidAccessToken(result))
            {
                if (IsUnrefreshableToken(result))
                {
                    ForceLogoffUnrefreshableToken(result);
                }
                else
                {
                    // All concurrent failures await the same refresh task, so a burst of 401s
                    // causes one token request, and each request retries with the result.
                    token = await RefreshToken();
                    if (token != null)
                    {
                        // retry once
                        result = await ExecuteRequest<T>(request, token);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same as the typed overload, but it also handles 503 and status 0 here by dropping the
        /// token and marking the environment broken.
        /// </summary>
        private async Task<IRestResponse> ExecuteRequest(IRestRequest request, MessagingObjects.OAuth2Token token = null)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            var factory = ServiceRegistry.RequireService<IRestClientFactory>();
            var client = factory.Create(BaseUrl, NoPoisonMessageSupport, null, PoisonMessageQueueBaseUrl);

            if (token != null)
            {
#pragma warning disable 618
                request.Authentication = new AuthenticationHeader("Bearer", token.access_token);
#pragma warning restore 618
            }
            var result = await client.ExecuteAsync(request);
            if (!result.IsSuccess() && token != null && IsInvalidAccessToken(result))
            {
                if (IsUnrefreshableToken(result))
                {
                    ForceLogoffUnrefreshableToken(result);
                }
                else
                {
                    token = await RefreshToken();
                    if (token != null)
                    {
                        // retry once
                        result = await ExecuteRequest(request, token);
                    }
                }
            }
            else if (result.StatusCode == HttpStatusCode.ServiceUnavailable || ((int)result.StatusCode == 0 && configurationManager != null && configurationManager.RetryLogonForCommsIssue))
            {
                var log = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log != null)
                    log.LogMessage(LoggingLevel.Error, string.Format("StatusCode: {0} - The environment is in broken state  for request {1}. result: {2}", result.StatusCode, request.Url, result.ErrorException?.Message), null, false);
                Interlocked.Exchange(ref _token, null);
                IsBroken = true;
                IsAuthenticated = false;
                IsUnauthorized = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the shared refresh task, creating it if none is running. With no token it
        /// completes at once with null, so callers skip their retry.
        /// </summary>
        private Task<MessagingObjects.OAuth2Token> RefreshToken()
        {
            if (_token == null)
                return Task.FromResult<MessagingObjects.OAuth2Token>(null);

            lock (_refreshTokenLock)
            {
                if (_refreshTokenTask == null)
                {
                    var logonReq = new XFormRestRequest(AuthUrl ?? "api/auth/token") { NoCompression = NoCompressionOnAuth };
                    logonReq.AllowedResponseContentTypes.Add("application/json");

                    var clientId = ClientId ?? "mobileclient";
                    var clientSecret = ClientSecret ?? "CLIENT_SECRET_PLACEHOLDER";

                    logonReq.AddParameter("client_id", System.Uri.EscapeDataString(clientId));
                    logonReq.AddParameter("client_secret", System.Uri.EscapeDataString(clientSecret));
                    // The refresh request carries only client credentials and the refresh token,
                    // not the user's password or device details.
                    logonReq.AddParameter("refresh_token", _token.refresh_token);
                    logonReq.AddParameter("grant_type", "refresh_token");
                    logonReq.AddParameter("scope", UseOpenIdScope ? System.Uri.EscapeDataString("openid profile") : "http://localhost/demo");
                    logonReq.DetectPoisonMessage(false);

                    var task = ExecuteRequest<MessagingObjects.OAuth2Token>(logonReq).
                        ContinueWith<MessagingObjects.OAuth2Token>(r =>
                        {
                            // UpdateAuthToken runs only for a completed task with a response. A
                            // faulted refresh leaves _token unchanged, and that old token is
                            // returned.
                            if (r.Status == TaskStatus.RanToCompletion && r.Result != null)
                            {
                                UpdateAuthToken(r.Result);
                            }

                            // The task is cleared before returning, so the next rejection after
                            // this one starts a new refresh instead of reusing a finished task.
                            lock (_refreshTokenLock)
                            {
                                _refreshTokenTask = null;
                            }
                            // Returns whatever UpdateAuthToken left behind. A 400 or another
                            // failure status clears _token, and the null return tells callers not
                            // to retry.
                            return _token;
                        });

                    _refreshTokenTask = task;
                }
            }
            return _refreshTokenTask;
        }

        /// <summary>
        /// Applies a token response. A 200 stores the token and derives the session id and server
        /// version. A 400, or a null response when isBroken is false, marks the user unauthorized.
        /// Anything else, including null with isBroken true, marks the environment broken.
        /// </summary>
        private void UpdateAuthToken(IRestResponse<MessagingObjects.OAuth2Token> tokenResponse, bool isBroken = false)
        {
            // Reset before each update so these values never outlive the token they came from.
            _userSessionId = null;
            _serverVersion = null;
            if (tokenResponse != null && tokenResponse.StatusCode == HttpStatusCode.OK)
            {
                Interlocked.Exchange(ref _token, tokenResponse.Data);
                IsUnauthorized = false;
                IsBroken = false;
                try
                {
                    JwtSecurityToken jwt;
                    if ((jwt = new JwtSecurityToken(_token.access_token)) != null)
                    {
                        Claim claim = jwt.Claims.FirstOrDefault(c => c.Type == "user_session_id");
                        if (claim != null)
                        {
                            // A claim value that is not a valid Guid throws here; the catch below
                            // swallows it and leaves _userSessionId null.
                            _userSessionId = new Guid(claim.Value);
                        }
                    }
                }
                catch (Exception)
                { }

                if (!string.IsNullOrEmpty(_token.server_version))
                {
                    // Example: server_version "2.3.1" gives Version 2.3.1, which ServerVersion
                    // then exposes.
                    _serverVersion = new Version(_token.server_version);
                }

                if (!string.IsNullOrEmpty(_token.id_token))
                {
                    var storageProvider = ServiceRegistry.RequestInstance<IStorageProvider>();
                    // The id token is persisted under the same name that Authenticate deletes
                    // before each logon, so only the latest session's copy is kept.
                    storageProvider.SaveFile("Restricted_Token", _token.id_token);
                }

                var taskManager = ServiceRegistry.RequestService<TaskManager>();
                // The success event is raised only while TaskManager reports InApplication, and
                // the token is kept either way.
                if (taskManager.InApplication)
                {
                    FireAuthenticationSuccess();
                }
            }
            else
            {
                if ((tokenResponse == null && !isBroken) || (tokenResponse != null && tokenResponse.StatusCode == HttpStatusCode.BadRequest))
                {
                    Interlocked.Exchange(ref _token, null);
                    // Returning once IsUnauthorized is set means repeated failures raise
                    // AuthenticationFailed once, until Logon clears the flag.
                    if (IsUnauthorized)
                        return;
                    IsUnauthorized = true;
                    IsBroken = false;
                    // Captured before clearing, so handlers can tell a lost session (true) from a
                    // failed first logon (false).
                    var wasAuthorized = IsAuthenticated;
                    IsAuthenticated = false;

                    // Message precedence: the transport exception's message, then
                    // error_description from a JSON body, then "Unknown error" if the body fails
                    // to parse; otherwise it stays "Logon failed".
                    var error = "Logon failed";
                    if ((tokenResponse != null ? tokenResponse.ErrorException : null) != null)
                    {
                        // NetworkError
                        error = tokenResponse.ErrorException.Message;
                    }
                    else if (!string.IsNullOrEmpty(tokenResponse != null ? tokenResponse.Content : null))
                    {
                        try
                        {
                            JObject jo = tokenResponse.Content.ParseJsonIgnoreLineInfo() as JObject;
                            if (jo != null)
                            {
                                string err = jo.Value<string>("error_description");
                                if (!string.IsNullOrEmpty(err))
                                {
                                    error = err;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            error = "Unknown error";
                        }
                    }
                    var taskMgr = ServiceRegistry.RequestService<TaskManager>();
                    if (taskMgr.InApplication)
                    {
                        FireAuthenticationFailed(new AuthenticationFailedEventArgs(error) { EnvironmentName = EnvironmentName, WasAuthorized = wasAuthorized });
                    }
                }
                else
                {
                    var log = ServiceRegistry.RequestService<ILoggingHandler>();
                    if (log != null)
                        log.LogMessage(LoggingLevel.Error, string.Format("StatusCode: {0} - Unexpected disconnection for UpdateAuthToken", tokenResponse?.StatusCode), null, false);
                    Interlocked.Exchange(ref _token, null);
                    IsBroken = true;
                    IsAuthenticated = false;
                    IsUnauthorized = false;
                }
            }
        }

        /// <summary>
        /// Checks whether a failed response rejects the current token. A 401 whose WWW-Authenticate
        /// header contains invalid_token counts, as does a transport error reporting no
        /// authentication challenges.
        /// </summary>
        public bool IsInvalidAccessToken(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                var headers = response.ResponseMessage.Headers.FirstOrDefault(h => { return h.Key.Equals("WWW-Authenticate", StringComparison.OrdinalIgnoreCase); });
                if (headers.Key != null && headers.Value != null)
                {
                    var authHeader = headers.Value.FirstOrDefault();
                    if (authHeader != null && authHeader.Contains("invalid_token"))
                        return true;
                }
                else
                {
                    // is the 401 due to no token
                    UpdateAuthToken(null, isBroken: true);
                }
            }
            else if (response.ErrorException?.Message.Contains("No authentication challenges found") == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches only when the first WWW-Authenticate value equals the unrefreshable marker
        /// exactly. Other invalid_token values fall through to a normal refresh.
        /// </summary>
        public static bool IsUnrefreshableToken(IRestResponse response)
        {
            IEnumerable<string> values;
            return (response.ResponseMessage.Headers.TryGetValues("WWW-Authenticate", out values) &&
                    values.FirstOrDefault().Equals("Bearer reason=invalid_token_unrefreshable"));
        }

        /// <summary>
        /// Raises AuthenticationFailed with WasAuthorized true and the force-logoff label. Outside
        /// the application nothing happens and the flag stays clear, so a later call can still
        /// fire.
        /// </summary>
        public void ForceLogoffUnrefreshableToken(IRestResponse response)
        {
            if (_unrefreshableTokenForceLogoff)
                return; //This is second request in a row with same unrefreshable token therefore no need for another logoff.

            var taskMgr = ServiceRegistry.RequestService<TaskManager>();
            if (taskMgr.InApplication)
            {
                var log = ServiceRegistry.RequestService<ILoggingHandler>();
                if (log != null)
                    log.LogMessage(LoggingLevel.Error, "Force Logoff - Unrefreshable Token", null, false);
                _unrefreshableTokenForceLogoff = true;
                FireAuthenticationFailed(new AuthenticationFailedEventArgs(AppMessages.ForceLogoffLabel.CurrentLabel()) { EnvironmentName = EnvironmentName, WasAuthorized = true });
            }
        }

        /// <summary>
        /// Builds a JSON POST of user, location, platform, serial number and push token to
        /// NotificationRegistrationUrl. The user and location fall back to empty strings when
        /// absent.
        /// </summary>
        public override IRestRequest CreateNotificationRegistration(IPushNotificationService pns)
        {
            var registrationInfo = new NotificationRegistration
            {
                User = UserCredentials.ContainsKey("DCE_UserName") ? UserCredentials["DCE_UserName"] : string.Empty,
                Location = UserCredentials.ContainsKey("DCE_Location") ? UserCredentials["DCE_Location"] : string.Empty,
                Platform = _deviceInfoService.Platform,
                SerialNumber = _deviceInfoService.SerialNumber,
                NotificationToken = pns.NotificationToken,
            };

            var req = new RestRequest(NotificationRegistrationUrl, HttpMethod.Post, "application/json")
            { Content = registrationInfo.SerializeToJsonString(), ContentType = RestClient.RestClient.MediaType(1) };

            req.DetectPoisonMessage(false);
            req.AllowedResponseContentTypes.Add(RestClient.RestClient.MediaType(1));
            return req;
        }
        public override IRestRequest DeleteNotificationRegistration(string notificationRegistrationId)
        {

            // DeleteNotificationRegistrationUrl is used as a format string. For example,
            // api/notify/{0} with id "abc" gives api/notify/abc.
            var req = new RestRequest(string.Format(DeleteNotificationRegistrationUrl, notificationRegistrationId), HttpMethod.Delete, "application/json");
            req.DetectPoisonMessage(false);
            return req;
        }

        /// <summary>
        /// Encrypts with AES using a random IV and a 256-bit key derived from the shared secret by
        /// PBKDF2 over 300 iterations. The result is the base64 of the iteration count, the IV and
        /// the ciphertext, joined by ':'.
        /// </summary>
        private string EncryptPassword(string password)
        {
            if (!string.IsNullOrEmpty(PasswordEncryptionSharedSecret))
            {
                const int iterations = 300;
                const int keySize = 256 / 8;
                var rfc2898DeriveBytes = new Rfc2898DeriveBytes(PasswordEncryptionSharedSecret, Salt, iterations);
                using (var aesProvider = Aes.Create())
                {
                    // keySize is in bytes: 256 / 8 = 32, which selects AES-256.
                    aesProvider.Key = rfc2898DeriveBytes.GetBytes(keySize);

                    using (var ms = new MemoryStream())
                    {
                        using (ICryptoTransform transform = aesProvider.CreateEncryptor())
                        {
                            using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                            {
                                using (StreamWriter sw = new StreamWriter(cs))
                                {
                                    // Disposing the writer closes the CryptoStream and writes the
                                    // final padded block, so the ciphertext read from ms below is
                                    // complete.
                                    sw.Write(password);
                                }

                                byte[] buffer = ms.ToArray();
                                // Sending the iteration count lets the receiver derive the same
                                // key. BitConverter gives 4 bytes, which base64-encode to 8
                                // characters.
                                byte[] iterationsBytes = BitConverter.GetBytes(iterations);
                                return Convert.ToBase64String(iterationsBytes) + ":" + Convert.ToBase64String(aesProvider.IV) + ":" + Convert.ToBase64String(buffer);
                            }
                        }
                    }
                }
            }
            else
                return password;
        }
    }
}
