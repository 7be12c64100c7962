/*
 * REST execution contract. Both overloads take an optional environment, and only the non-generic
 * one accepts a CancellationTokenSource. The generic one yields a typed response.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework.RestClient
{
    public interface IRestClient
    {
        Task<IRestResponse> ExecuteAsync(IRestRequest request, CancellationTokenSource cts = null, Smartphone.Core.SAL.Environment environment = null);
        Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest request, Smartphone.Core.SAL.Environment environment = null);
    }
}
