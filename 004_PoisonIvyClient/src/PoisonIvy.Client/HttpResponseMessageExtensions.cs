using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using PoisonIvy.Common;

namespace PoisonIvy.Client
{
    public static class HttpResponseMessageExtensions
    {
        public const string StatusCodeKey = "StatusCode";
        private static readonly Lazy<IPoisonMessageClient> PoisonMessageClient = new Lazy<IPoisonMessageClient>(() => new Client.PoisonMessageClient());
        private static readonly PoisonMessageFactory MessageFactory = new PoisonMessageFactory();

        public static async Task<HttpResponseMessage> ToPoisonQueueAsync(this HttpResponseMessage response)
        {
            var poisonBaseAddress = PoisonMessageClient.Value.BaseAddress.ToString();
            HttpPoisonMessage poisonMessage = await MessageFactory.CreateAsync(response, null, poisonBaseAddress);

            var httpResponse = await PoisonMessageClient.Value.PoisonMessages.SendAsync(poisonMessage);
            return httpResponse;
        }

        /// <summary>
        /// Creates a new <see cref="System.Net.Http.HttpRequestMessage"/> from the <see cref="HttpResponseMessage"/>.
        /// The <see cref="System.Net.Http.HttpRequestMessage"/> is stored in the Content of a <see cref="HttpPoisonMessage"/>
        /// which is encoded as JSON.
        /// </summary>
        /// <param name="response">The <see cref="HttpResponseMessage"/> to copy.</param>
        /// <param name="rqt">The HttpRquest</param>
        /// <param name="baseAddress">The base websie address the HTTP request was sent to.</param>
        /// <returns>A corresponding Client <see cref="System.Net.Http.HttpRequestMessage"/> containing a poison message.</returns>
        public static async Task<HttpRequestMessage> ToPoisonMessageAsync(this HttpResponseMessage response, HttpRequestMessage rqt, string baseAddress)
        {
            HttpPoisonMessage poisonMessage = await MessageFactory.CreateAsync(response, rqt, baseAddress);
            HttpRequestMessage request = poisonMessage.ToRequest(baseAddress);
            request.Headers.Authorization = response.RequestMessage.Headers.Authorization;
            return request;
        }

        public static HttpResponseMessage EnsureSuccessStatusCodeEx(this HttpResponseMessage source, bool disposeContent = true)
        {
            if (!source.IsSuccessStatusCode)
            {
                if (disposeContent && source.Content != null)
                {
                    source.Content.Dispose();
                }

                throw new HttpRequestException($"Response status code does not indicate success: {(int)source.StatusCode} ({source.ReasonPhrase})")
                {
                    Data = { { StatusCodeKey, source.StatusCode } }
                };
            }

            return source;
        }
    }
}
