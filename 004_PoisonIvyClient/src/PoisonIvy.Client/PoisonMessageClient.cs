using System;
using System.Net.Http;

namespace PoisonIvy.Client
{
    public class PoisonMessageClient : IPoisonMessageClient
    {
        private readonly Uri _baseAddress;
        private readonly HttpClient _httpClient;

        public PoisonMessageClient() : this(PoisonMessageServiceUrl)
        {
        }

        public PoisonMessageClient(string baseAddress) : this(new Uri(baseAddress))
        {
        }

        public PoisonMessageClient(Uri baseAddress)
        {
            _baseAddress = baseAddress;

            if (baseAddress == null)
            {
                throw new ArgumentNullException(nameof(baseAddress), "You must specify a base address for the Poison Message Service. Either pass an address into the constructor or the Client or staticly configure the client by setting the PoisonMessageServiceUrl property on startup.");
            }

            _httpClient = new HttpClient
            {
                BaseAddress = baseAddress
            };
            
            PoisonMessages = new PoisonMessageService(_httpClient);
        }

        public static Uri PoisonMessageServiceUrl { get; set; }
        public PoisonMessageService PoisonMessages { get; set; }

        public Uri BaseAddress => _baseAddress;


        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
