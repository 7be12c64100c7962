/*
 * Contract for custom web service authentication. Authenticate runs asynchronously for a process
 * and reports success, and AddAuth adds authentication to an outgoing REST request; the base and
 * auth URLs are settable.
 */
using Smartphone.Core.Framework.RestClient;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    public interface ICustomWebServiceAuthenticator
    {
        string BaseUrl { get; set; }
        string AuthUrl { get; set; }
        Task<bool> Authenticate(IProcessBase process);
        void AddAuth(IRestRequest client, IProcessBase process);
    }
}
