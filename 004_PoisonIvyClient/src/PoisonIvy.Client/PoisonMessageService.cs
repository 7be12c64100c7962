using System.Net.Http;
using System.Threading.Tasks;
using PoisonIvy.Common;
using Serilog;

namespace PoisonIvy.Client
{
    public class PoisonMessageService : IPoisonMessageService
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger _log;

        internal PoisonMessageService(HttpClient httpClient)
        {
            _httpClient = httpClient;
            _log = Log.ForContext<PoisonMessageService>();
        }



        public Task<HttpResponseMessage> SendAsync(HttpPoisonMessage message)
        {
            var request = message.ToRequest(_httpClient.BaseAddress.ToString());

            _log.Information("Sending poison message to PoisonMessage service {Url}", request.RequestUri);
            return _httpClient.SendAsync(request);
        }
    }
}
