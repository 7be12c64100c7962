using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelsaro.PoisonIvy.Client
{
    public static class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> SendAsync(this HttpClient client, HttpRequestMessage request, bool detectPoisonMessage = true)
        {
            return client.SendAsync(request.DetectPoisonMessage(detectPoisonMessage));
        }

        public static Task<HttpResponseMessage> SendAsync(this HttpClient client, HttpRequestMessage request, CancellationToken cancellationToken, bool detectPoisonMessage = true)
        {
            return client.SendAsync(request.DetectPoisonMessage(detectPoisonMessage), cancellationToken);
        }
    }
}
