/*
 * Reads any response body as text into Content after the base check, whatever the status, then
 * disposes the message.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework.RestClient
{
    public class RestResponseReadAsString : RestResponseBase
    {
        public override async Task SetResponse(HttpResponseMessage httpResponseMessage, IRestRequest request, SAL.Environment environment = null)
        {
            await base.SetResponse(httpResponseMessage, request, environment);
            if (httpResponseMessage.Content != null)
            {
                Content = await httpResponseMessage.Content.ReadAsStringAsync();
            }
            httpResponseMessage.Dispose();
        }
    }
}
