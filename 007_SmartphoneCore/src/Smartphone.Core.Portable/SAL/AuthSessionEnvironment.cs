/*
 * Configures a REST environment whose authentication is handed to a pluggable
 * IEnvironmentAuthorizationProvider: logon, logoff, token refresh, request preparation, response
 * handling and authenticated-state checks all go to AuthProvider. The class itself builds
 * reference-data URLs, including location-scoped and paged forms. It also builds outgoing requests
 * with a versioned content type and auth parameters, and builds push-notification registration
 * requests. Initialize must run before use so that provider events reach the environment's own
 * authentication events.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework.RestClient;

namespace Smartphone.Core.SAL
{
    using System.IdentityModel.Tokens.Jwt;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class AuthSessionEnvironment : Environment
    {
        public IEnvironmentAuthorizationProvider AuthProvider { get; set; }

        /// <summary>
        /// Each entry is a parameter name, the field type passed on to RequestHelpers.BuildRequest,
        /// and a generator whose value CreateRequest evaluates again for every request.
        /// </summary>
        public List<Tuple<string, AuthFieldType, IPropertyGenerator>> RequestAuthParams { get; set; }

        /// <summary>
        /// May hold a format placeholder, which CreateRequest fills with the API version.
        /// </summary>
        public string RequestContentType { get; set; }

        public string ReferenceDataUrl { get; set; }
        public string LocationReferenceDataUrl { get; set; }

        /// <summary>
        /// Key into UserCredentials whose value becomes the location path segment in the location
        /// reference-data URLs.
        /// </summary>
        public string LocationParam { get; set; }

        public string CreateRegistrationUrl { get; set; }
        /// <summary>
        /// Format string; DeleteNotificationRegistration puts the registration id into its {0}
        /// placeholder.
        /// </summary>
        public string DeleteRegistrationUrl { get; set; }

        /// <summary>
        /// Name and generator pairs written as JSON properties of the registration body; pairs
        /// whose value is null are left out.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> RegistrationParams { get; set; }
        public string RegistrationContentType { get; set; }

        public bool UseCustomRegistration { get; set; }

        /// <summary>
        /// Set to true to switch off gzip compression for all/any REST requests.
        /// </summary>
        public bool NoCompression { get; set; } = false;

        /// <summary>
        /// Support REST API that don't require a logon to get tokens
        /// </summary>
        public bool AnonymousLogon { get; set; }

        /// <summary>
        /// Support no notification registration - true if server doesn't support push notifications
        /// </summary>
        public bool NoNotificationRegistration { get; set; }

        #region Overrides of Environment

        public override bool CustomNotificationRegistration => UseCustomRegistration;

        /// <summary>
        /// Prefers the provider's logon id, then the DCE_UserName credential if it is present and
        /// non-empty, and otherwise returns the literal text LogonId.
        /// </summary>
        public override string GetLogonId()
        {
            if (AuthProvider != null)
            {
                var authProviderLogonId = AuthProvider.LogonId;
                if (!string.IsNullOrEmpty(authProviderLogonId))
                    return authProviderLogonId;
            }

            return UserCredentials.ContainsKey("DCE_UserName") && !string.IsNullOrEmpty(UserCredentials["DCE_UserName"])
                ? UserCredentials["DCE_UserName"]
                : "LogonId";
        }

        public override bool RequiresLogonDetails => !AnonymousLogon;

        /// <summary>
        /// Each call subscribes the forwarding handlers once more, so it is balanced by
        /// Uninitialize to keep the environment's events from being raised twice.
        /// </summary>
        public override void Initialize()
        {
            AuthProvider.Reset(); // it might have just been deserialised
            AuthProvider.Failed += AuthProviderOnFailed;
            AuthProvider.Success += AuthProviderOnSuccess;
        }

        public override void Uninitialize()
        {
            AuthProvider.Failed -= AuthProviderOnFailed;
            AuthProvider.Success -= AuthProviderOnSuccess;
        }

        private void AuthProviderOnFailed(object sender, AuthenticationFailedEventArgs e)
        {
            FireAuthenticationFailed(e);
        }

        private void AuthProviderOnSuccess(object sender, EventArgs e)
        {
            FireAuthenticationSuccess();
        }

        public override void Prepare()
        {
            AuthProvider.Reset();
        }

        public override Task<IRestResponse> Logon()
        {
            // Authenticate is not awaited, so the loop copies AuthParamValues as they stand when
            // the call returns, with null values stored as empty strings; the copied credentials
            // feed GetLogonId's fallback and the LocationParam lookup in the URL builders.
            var response = AuthProvider.Authenticate();
            foreach (var authParamValue in AuthProvider.AuthParamValues)
                SetUserCredential(authParamValue.Key, authParamValue.Value == null ? string.Empty : authParamValue.Value.ToString());
            return response;
        }

        public override async Task RefreshAuthToken()
        {
            await AuthProvider.RefreshAuthToken();
        }

        public override bool HasToken => AuthProvider.IsAuthenticated;

        /// <summary>
        /// Decodes the provider's raw token as a JWT without validating it and returns the first
        /// claim of the given type. A missing token or claim gives null, and a token that cannot be
        /// parsed is also reported as null rather than thrown.
        /// </summary>
        public override string GetCustomClaim(string claimName)
        {
            try
            {
                if (AuthProvider?.Token != null)
                {
                    var handler = new JwtSecurityToken(AuthProvider.Token);
                    var claim = handler.Claims.FirstOrDefault(c => c.Type == claimName);
                    if (claim != null)
                        return claim.Value;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        public override Task<IRestResponse> Logoff(string customData = null)
        {
            return AuthProvider.DeAuthenticate();
        }

        public override bool RequiresLogon => !AuthProvider.IsAuthenticated;

        public override RestRequest CreateRequest(string url, HttpMethod method, byte version, string userName = null, string location = null, string sessionId = null)
        {
            // Only a content type containing a brace is treated as a format string; for example
            // application/x.v{0}+json with version 3 becomes application/x.v3+json, while null or
            // brace-free values pass through unchanged.
            var requestContentType = (RequestContentType != null && RequestContentType.Contains("{"))
                ? string.Format(RequestContentType, version)
                : RequestContentType;

            var request = new RestRequest(url, method, requestContentType) { NoCompression = NoCompression };

            if (RequestAuthParams != null)
            {
                // Generators are evaluated with a fresh default context for each request;
                // ToDictionary throws if two auth params share a name.
                var context = EvaluationContext.Default();
                var authParams = RequestAuthParams.ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3)));
                RequestHelpers.BuildRequest(request, authParams);
            }

            return request;
        }

        public override string GetReferenceDataUrl(string entityName)
        {
            return $"{ReferenceDataUrl}/{entityName}";
        }

        public override string GetLocationReferenceDataUrl(string entityName)
        {
            // The location segment is read from UserCredentials by LocationParam, so that
            // credential must already be set, as Logon can do from the provider's param values.
            return $"{LocationReferenceDataUrl}/{UserCredentials[LocationParam]}/{entityName}";
        }

        /// <summary>
        /// With base B, location L, entity E, lastModified 42 and the default page size, this gives
        /// B/L/E?lastUpdateId=42&amp;take=100.
        /// </summary>
        public override string GetPagedLocationReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            return (
                $"{LocationReferenceDataUrl}/{UserCredentials[LocationParam]}/{entityName}" +
                $"?lastUpdateId={lastModified}&take={pageSize}");
        }

        public override string GetPagedReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            return $"{ReferenceDataUrl}/{entityName}?lastUpdateId={lastModified}&take={pageSize}";
        }

        public override string GetDateBoundPagedLocationReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            // The timestamp takes the place of the numeric update id: year through seconds as 14
            // digits, a dot, seven fractional digits and a literal Z.
            return $"{LocationReferenceDataUrl}/{UserCredentials[LocationParam]}/{entityName}" +
                   $"?lastUpdateId={lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'")}&take={pageSize}";
        }

        public override string GetDateBoundPagedReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            return $"{ReferenceDataUrl}/{entityName}" +
                   $"?lastUpdateId={lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'")}&take={pageSize}";
        }

        public override IRestClient CreateRestClient()
        {
            return AuthProvider.CreateRestClient(BaseUrl, NoPoisonMessageSupport, PoisonMessageQueueBaseUrl);
        }

        public override void PrepareRequest(IRestRequest request)
        {
            AuthProvider.PrepareRequest(request);
        }

        /// <summary>
        /// Reads and writes both go through the provider, so this environment holds no separate
        /// authenticated flag.
        /// </summary>
        public override bool IsAuthenticated
        {
            get => AuthProvider.IsAuthenticated;
            set => AuthProvider.SetAuthenticated(value);
        }
        public override Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> response, IRestRequest request)
        {
            return AuthProvider.HandleResponse(response, request);
        }

        public override Task<IRestResponse> HandleResponse(IRestResponse response, IRestRequest request)
        {
            return AuthProvider.HandleResponse(response, request);
        }

        /// <summary>
        /// Returns null when the server has no notification registration. Otherwise it posts a JSON
        /// body built from RegistrationParams to CreateRegistrationUrl, with the content type
        /// defaulting to application/json.
        /// </summary>
        public override IRestRequest CreateNotificationRegistration(IPushNotificationService pns)
        {
            if (NoNotificationRegistration)
                return null;

            var json = new JObject();
            if (RegistrationParams != null)
            {
                var context = EvaluationContext.Default();
                foreach (var rp in RegistrationParams)
                {
                    var propValue = context.GetValue(rp.Item2);
                    if (propValue != null)
                        json.Add(rp.Item1, JToken.FromObject(propValue));
                }
            }

            var request = new RestRequest(CreateRegistrationUrl, HttpMethod.Post, RegistrationContentType ?? "application/json")
            {
                Content = json.ToString()
            };
            // Poison-message detection is switched off for registration requests, and the
            // compression setting is copied as for other requests.
            request.DetectPoisonMessage(false);
            request.NoCompression = NoCompression;
            return request;
        }

        public override IRestRequest DeleteNotificationRegistration(string notificationRegistrationId)
        {
            if (NoNotificationRegistration)
                return null;

            var request = new RestRequest(string.Format(DeleteRegistrationUrl, notificationRegistrationId), HttpMethod.Delete, RegistrationContentType ?? "application/json");
            request.DetectPoisonMessage(false);
            return request;
        }

        #endregion
    }
}
