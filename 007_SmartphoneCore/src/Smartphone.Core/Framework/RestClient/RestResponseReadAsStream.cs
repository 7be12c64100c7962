/*
 * Fills a typed Data value from a response after the base check. A string response only fills
 * Content, a byte array fills both Content and Data with the raw bytes, and any other type is
 * deserialized as JSON straight from the content stream.
 */
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework.RestClient
{
    public class RestResponseReadAsStream<T> : RestResponseBase, IRestResponse<T>
    {
        public T Data { get; private set; }

        public override async Task SetResponse(HttpResponseMessage message, IRestRequest request, SAL.Environment environment = null)
        {
            await base.SetResponse(message, request, environment);

            // Only status 200 reads the body; any other status, other 2xx codes included, leaves
            // Data at its default.
            if (StatusCode == HttpStatusCode.OK)
            {
                if (typeof(T) == typeof(string) || typeof(T) == typeof(byte[]))
                {
                    Content = await message.Content.ReadAsStringAsync();
                    if (typeof(T) == typeof(byte[]))
                    {
                        var content = await message.Content.ReadAsByteArrayAsync();
                        Data = (T)(object)content;
                    }
                }
                else
                {
                    var stream = await message.Content.ReadAsStreamAsync();
                    var serializer = new JsonSerializer();

                    using (var sr = new StreamReader(stream))
                    using (var jsonTextReader = new JsonTextReader(sr))
                    {
                        Data = serializer.Deserialize<T>(jsonTextReader);

                    }
                }
            }
            // The message is disposed once reading finishes. If the base check throws, this line
            // is not reached.
            message.Dispose();
        }
    }
}
