/*
 * Authorization contract for one environment. PrepareRequest returns nothing, so any effect lands
 * on the request or the provider. Authenticate, DeAuthenticate and RefreshAuthToken are async, and
 * Failed and Success events report outcomes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Framework.RestClient;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.SAL
{
    public interface IEnvironmentAuthorizationProvider
    {
        void PrepareRequest(IRestRequest request);

        void Reset();

        Task RefreshAuthToken();

        /// <summary>
        /// Both overloads take the response with its request and yield the same response type,
        /// plain or generic.
        /// </summary>
        Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> result, IRestRequest request);
        Task<IRestResponse> HandleResponse(IRestResponse result, IRestRequest request);
        Task<IRestResponse> Authenticate();
        Task<IRestResponse> DeAuthenticate();
        bool IsAuthenticated { get; }

        /// <summary>
        /// IsAuthenticated has no setter, so SetAuthenticated takes the bool instead.
        /// </summary>
        void SetAuthenticated(bool isAuthenticated);

        /// <summary>
        /// Each key maps to a pair: an AuthFieldType saying where the value goes on the auth
        /// request, and the value object.
        /// </summary>
        Dictionary<string, Tuple<AuthFieldType, object>> AuthParamValues { get; }

        event EventHandler<AuthenticationFailedEventArgs> Failed;
        event EventHandler Success;
        /// <summary>
        /// Takes the base URL, poison-message flag and queue URL, like IRestClientFactory.Create
        /// but without a cookie container.
        /// </summary>
        IRestClient CreateRestClient(string baseUrl, bool noPoisonMessageSupport, string poisonMessageQueueUrl);

        string LogonId { get; }

        string Token { get; }
    }
}
