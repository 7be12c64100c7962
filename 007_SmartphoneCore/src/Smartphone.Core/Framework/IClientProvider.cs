/*
 * Contract that hands out an HttpClient for HTTP calls.
 */
using System.Net.Http;

namespace Smartphone.Core.Framework
{
    public interface IClientProvider
    {
        HttpClient GetClient();
    }
}
