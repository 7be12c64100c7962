/*
 * Contract for server traffic across named environments. It covers environment setup, logon and
 * logoff, token refresh, reference and list reads, posts, deletes and queued messages, plus
 * authentication events and out-of-comms mode. Most calls take an optional environmentName and a
 * byte messageVersion that defaults to 1. A PoisonMessageHandlingOptions value picks
 * poison-message handling: reads default to Ignore, while PostData and SendDelete default to
 * UseQueue. It extends IDisposable, so its owner disposes it.
 */
using Smartphone.Core.Business;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.RestClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.SAL
{
    public interface IServerApi : IDisposable
    {
        bool ServicesRunning { get; }

        /// <summary>
        /// Takes an IService, whose only members are Start and Stop; ServicesRunning is a read-only
        /// bool.
        /// </summary>
        void RegisterCustomService(IService service);

        /// <summary>
        /// Uses the NetworkStatus enum from INetworkInfo, including its Wan and Lan aliases.
        /// </summary>
        NetworkStatus CurrentNetworkStatus { get; }

        string GetUserCredential(string name);

        /// <summary>
        /// forceUpdate defaults to false, and ClearEnvironments takes no arguments.
        /// </summary>
        void SetEnvironments(List<Environment> environments, bool forceUpdate = false);

        void ClearEnvironments();

        bool IsUnauthorized { get; }

        /// <summary>
        /// environmentName defaults to null, the same default most per-environment members use.
        /// </summary>
        bool IsEnvironmentUnauthorized(string environmentName = null);

        /// <summary>
        /// Carries AuthenticationFailedEventArgs, the same type
        /// IEnvironmentAuthorizationProvider.Failed uses. FireAuthenticationFailed takes an error
        /// string, and FireAuthenticationSuccess takes nothing.
        /// </summary>
        event EventHandler<AuthenticationFailedEventArgs> AuthenticationFailed;

        event EventHandler AuthenticationSuccess;

        event EventHandler QueueSizeChange;

        string BaseUrl { get; set; }

        string UserName { get; }

        string Location { get; }

        void SetLocation(string location);

        void ClearLogonDetails();

        /// <summary>
        /// Same signature as IBackgroundService.QueuedMessageCount.
        /// </summary>
        int QueuedMessageCount();

        void ResetLogger();
        void ResetCommsQueue();

        Task RefreshToken();
        /// <summary>
        /// Takes a bool, matching IMessegeSender.FifoQueue, which is also a settable bool.
        /// </summary>
        void SetCommsQueueMode(bool useFifoQueue);

        void CachedLogon();

        /// <summary>
        /// Takes user, location and password, with optional customData and environmentName.
        /// SetOutOfCommsMode takes the same user and location pair without a password.
        /// </summary>
        Task<IRestResponse> Logon(string user, string location, string password, string customData = null, string environmentName = null);

        Task<IRestResponse> Logoff(string environmentName = null, string customData = null);

        /// <summary>
        /// The three reference-data reads differ in their change marker: DateTimeOffset?, an int
        /// lastUpdateId, or DateTime?. These are the three kinds of value ILastModifiedTracker
        /// stores per name. Only the last two take pageSize, which defaults to 100.
        /// </summary>
        Task<IRestResponse<JArray>> GetReferenceData(
            string entityName,
            DateTimeOffset? lastModified,
            bool isLocationSpecific = false,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore,
            string environmentName = null,
            byte messageVersion = 1);

        Task<IRestResponse<JArray>> GetReferenceDataWithLastModified(
            string entityName,
            int lastUpdateId,
            bool isLocationSpecific = false,
            int pageSize = 100,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore,
            string environmentName = null,
            byte messageVersion = 1);

        Task<IRestResponse<JArray>> GetDateBoundReferenceData(
            string entityName,
            DateTime? lastModified,
            bool isLocationSpecific = false,
            int pageSize = 100,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore,
            string environmentName = null,
            byte messageVersion = 1
        );
        /// <summary>
        /// LookupList takes a JToken msgData beside the url, while GetList and GetObject take only
        /// the url. All three default ignoreAuth to false and accept a lastModifiedEntity name.
        /// </summary>
        Task<IRestResponse<JArray>> LookupList(JToken msgData, string url, bool ignoreAuth = false,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null,
            byte messageVersion = 1, string lastModifiedEntity = null);

        Task<IRestResponse<JArray>> GetList(string url, bool ignoreAuth = false,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null,
            byte messageVersion = 1, string lastModifiedEntity = null);

        /// <summary>
        /// Only GetObject takes contentTypes, which may be null.
        /// </summary>
        Task<IRestResponse<JObject>> GetObject(string url, bool ignoreAuth = false,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore, string environmentName = null,
            byte messageVersion = 1, string lastModifiedEntity = null,
            List<string> contentTypes = null);

        /// <summary>
        /// Setting reads yield the value directly, as a string or as bytes, not wrapped in an
        /// IRestResponse.
        /// </summary>
        Task<string> GetSettingString(string settingName, string url, string environmentName = null,
            byte messageVersion = 1);
        Task<byte[]> GetSettingImage(string settingName, string url, string environmentName = null,
            byte messageVersion = 1);

        /// <summary>
        /// Returns the full IRestResponse. noAuthorization defaults to false and messageType to
        /// Post, while multiPartInfo, contentTypes and customHeaders default to null.
        /// </summary>
        Task<IRestResponse> PostData(
            JToken msgData,
            string url,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.UseQueue,
            string environmentName = null,
            byte messageVersion = 1,
            bool noAuthorization = false,
            CommsMessageType messageType = CommsMessageType.Post,
            MultiPartInfo multiPartInfo = null,
            List<string> contentTypes = null,
            string customHeaders = null);

        /// <summary>
        /// Unlike PostData, it yields only a bool.
        /// </summary>
        Task<bool> SendDelete(
            JToken msgData, 
            string url, 
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.UseQueue,
            string environmentName = null, 
            byte messageVersion = 1);

        /// <summary>
        /// Takes a ready CommsMessage. SendMessage instead takes msgData and a url and returns a
        /// bool synchronously.
        /// </summary>
        void EnqueueMessage(CommsMessage msg);

        /// <summary>
        /// requiresWifi defaults to false, and pmh defaults to Ignore here, unlike PostData.
        /// </summary>
        bool SendMessage(
            JToken msgData,
            string url,
            CommsMessageType messageType = CommsMessageType.Post,
            PoisonMessageHandlingOptions pmh = PoisonMessageHandlingOptions.Ignore,
            string environmentName = null,
            byte messageVersion = 1,
            bool requiresWifi = false);

        bool IsAuthenticated(string environmentName = null);

        Task CreateNotificationsRegistration();

        Task<IRestResponse> DeleteNotificationsRegistration();

        void SetOutOfCommsMode(string user, string location);

        void ClearOutOfCommsMode();

        void FireAuthenticationSuccess();

        void FireAuthenticationFailed(string error);

        void FlagSessionCreated();

        void StopMessageServices();

        /// <summary>
        /// Both this and GetCustomClaim require an environmentName, with no default, unlike most
        /// members.
        /// </summary>
        Version GetServerVersion(string environmentName);

        string GetCustomClaim(string environmentName, string claimName);
    }

    /// <summary>
    /// Members start at 1, so default(PoisonMessageHandlingOptions) is 0 and matches none of them.
    /// </summary>
    public enum PoisonMessageHandlingOptions
    {
        Ignore = 1,
        UseQueue = 2,
        Delete = 3
    }
}
