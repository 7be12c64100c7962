/*
 * Builds REST clients per base URL. An overload takes poison-message options and an optional
 * CookieContainer, and RefreshCache and CreateNew sit alongside Create.
 */
using System.Net;

namespace Smartphone.Core.Framework.RestClient
{
    public interface IRestClientFactory
    {
        IRestClient Create(string baseUrl);
        IRestClient Create(string baseUrl, bool noPoisonMessageQueue, CookieContainer cookieContainer = null, string poisonMessageQueueUrl = null);
        void RefreshCache();
        IRestClient CreateNew(string baseUrl);
    }
}
