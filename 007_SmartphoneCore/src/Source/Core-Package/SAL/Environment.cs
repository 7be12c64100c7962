/*
 * Defines the abstract base for a server environment: connection settings, certificate pinning,
 * stored user credentials and authentication flags. Concrete environments supply the abstract
 * operations for logon, logoff, building URLs and requests, preparing requests and handling
 * responses. Virtual members default to neutral results (null, false, an already completed task or
 * a no-op), so subclasses override only what they need. Runtime flags such as IsAuthenticated,
 * IsBroken and InOutOfCommsMode are marked JsonIgnore, so Json.NET serialization carries
 * configuration and not live session state. Authentication outcomes are published through
 * AuthenticationFailed and AuthenticationSuccess, which only subclasses can raise via the
 * protected Fire methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using HttpMethod = System.Net.Http.HttpMethod;

namespace Smartphone.Core.SAL
{
    public abstract class Environment
    {
        public string EnvironmentName { get; set; }

        public virtual string GetCustomClaim(string claimName)
        {
            return null;
        }

        public virtual Version ServerVersion
        {
            get
            {
                return null;
            }
        }
        public virtual string UserSessionId
        {
            get
            {
                return null;
            }
        }

        public abstract bool HasToken { get; }

        public virtual bool RequiresLogonDetails => true;

        [JsonIgnore]
        public bool IsUnauthorized { get; protected set; }
       
        [JsonIgnore]
        public virtual bool IsAuthenticated
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsBroken { get; set; }

        /// <summary>
        /// BrokenRetry is serialized and may be absent; GetBrokenRetry turns a missing value into
        /// 0, e.g. null gives 0 while 3 gives 3.
        /// </summary>
        public int? BrokenRetry { get; set; }

        public int? GetBrokenRetry()
        {
            return BrokenRetry ?? 0;
        }

        [JsonIgnore]
        public bool InOutOfCommsMode { get; set; }

        public string BaseUrl { get; set; }

        public bool NoPoisonMessageSupport { get; set; }

        public string PoisonMessageQueueBaseUrl { get; set; }

        public virtual bool CustomNotificationRegistration
        {
            get
            {
                return false;
            }
        }

        public bool CertChainMustBeValid { get; set; }

        public string[] PinnedCertificates { get; set; }

        public string ClientCertificateName { get; set; }

        /// <summary>
        /// Get-only and created once, so credentials change by key through SetUserCredential or
        /// CloneCredentials rather than by replacing the dictionary.
        /// </summary>
        public Dictionary<string, string> UserCredentials { get; } = new Dictionary<string, string>();

        public string GetUserCredential(string name)
        {
            // A missing name returns an empty string rather than throwing; a null name makes
            // ContainsKey throw ArgumentNullException.
            return UserCredentials.ContainsKey(name) ? UserCredentials[name] : string.Empty;
        }

        /// <summary>
        /// Copies entries into this environment's own dictionary, overwriting keys present in both
        /// and keeping keys that exist only here.
        /// </summary>
        public void CloneCredentials (Dictionary<string, string> existing)
        {
            foreach (var cred in existing)
            {
                UserCredentials[cred.Key] = cred.Value;
            }
        }

        public void SetUserCredential(string credentialName, string value)
        {
            UserCredentials[credentialName] = value;
        }

        public abstract string GetLogonId();

        public abstract Task<IRestResponse> Logon();

        public abstract Task<IRestResponse> Logoff(string customData = null);

        public virtual void FlagSessionCreated()
        {
        }

        public abstract bool RequiresLogon { get; }

        public abstract RestRequest CreateRequest(string url, HttpMethod method, byte version, string userName = null, string location = null, string sessionId = null);

        public abstract string GetReferenceDataUrl(string entityName);

        public abstract string GetLocationReferenceDataUrl(string entityName);

        public abstract string GetPagedReferenceDataUrl(string entityName, int lastModified, int pageSize = 100);

        public abstract string GetPagedLocationReferenceDataUrl(string entityName, int lastModified, int pageSize = 100);

        public abstract string GetDateBoundPagedReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100);

        public abstract string GetDateBoundPagedLocationReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100);

        public abstract void PrepareRequest(IRestRequest request);

        public abstract Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> response, IRestRequest request);

        public abstract Task<IRestResponse> HandleResponse(IRestResponse response, IRestRequest request);

        public virtual IRestClient CreateRestClient()
        {
            // Built from this environment's BaseUrl and poison-message settings, with the
            // factory's third argument passed as null.
            return ServiceRegistry.RequireService<IRestClientFactory>().Create(BaseUrl, NoPoisonMessageSupport, null, PoisonMessageQueueBaseUrl);
        }

        public virtual Task RefreshAuthToken()
        {
            // Completes immediately without doing anything unless a subclass overrides it.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Checks run in order. When CertChainMustBeValid is set, an invalid chain fails at once.
        /// With no pinned thumbprints, any certificate that passed that check is accepted.
        /// Otherwise the thumbprint must equal a pinned entry ignoring case, so pins {"AB12"}
        /// accept "ab12" but reject "CD34".
        /// </summary>
        public bool IsCertificateValid(bool chainValid, string certificateThumbprint)
        {
            if (CertChainMustBeValid && !chainValid)
                return false;

            if (PinnedCertificates == null || PinnedCertificates.Length == 0)
                return true;

            return PinnedCertificates.Contains(certificateThumbprint, StringComparer.CurrentCultureIgnoreCase);
        }

        public abstract IRestRequest CreateNotificationRegistration(IPushNotificationService pns);

        public abstract IRestRequest DeleteNotificationRegistration(string notificationRegistrationId);

        protected void FireAuthenticationFailed(AuthenticationFailedEventArgs args)
        {
            // Null-conditional invoke, so raising with no subscribers does nothing.
            AuthenticationFailed?.Invoke(this, args);
        }

        protected void FireAuthenticationSuccess()
        {
            // Passes null as the event args, so handlers must not dereference them.
            AuthenticationSuccess?.Invoke(this, null);
        }

        public event EventHandler<AuthenticationFailedEventArgs> AuthenticationFailed;
        public event EventHandler AuthenticationSuccess;

        public virtual void Initialize()
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual void Uninitialize()
        {
        }

        public virtual string GetLocation()
        {
            return null;
        }
    }
}
