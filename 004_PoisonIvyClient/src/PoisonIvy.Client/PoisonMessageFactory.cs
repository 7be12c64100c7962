using System;
using System.Net.Http;
using System.Threading.Tasks;
using PoisonIvy.Common;

namespace PoisonIvy.Client
{

    /// <summary>
    /// A factory for creating <see cref="HttpPoisonMessage"/> instances.
    /// </summary>
    public class PoisonMessageFactory
    {
        /// <summary>
        /// Asynchronously creates an <see cref="HttpPoisonMessage"/> instance based on a given
        /// <paramref name="response"/>.
        /// </summary>
        /// <param name="response">The failed HTTP response.</param>
        /// <param name="baseAddress">The base address that the request was sent to.</param>
        /// <returns>An instance of <see cref="HttpPoisonMessage"/>.</returns>
        public async Task<HttpPoisonMessage> CreateAsync(HttpResponseMessage response, HttpRequestMessage request, string baseAddress)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            if (response.RequestMessage == null)
            {
                throw new InsufficientDataException("RequestMessage not available. HttpResponseMessage.RequestMessage is null");
            }

            
            var message = await response.ToPoisonMessageAsync(request);

            message.BaseUrl = baseAddress;
            return message;
        }
    }
}
