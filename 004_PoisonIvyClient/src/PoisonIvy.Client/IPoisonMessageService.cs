using System.Net.Http;
using System.Threading.Tasks;
using PoisonIvy.Common;

namespace PoisonIvy.Client
{
    public interface IPoisonMessageService
    {
        Task<HttpResponseMessage> SendAsync(HttpPoisonMessage message);
    }
}
