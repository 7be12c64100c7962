/*
 * HTTP request contract. It has read-only content, type, URL and method, a settable Authentication
 * header and a set of allowed response content types.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Smartphone.Core.Framework.RestClient
{
    public interface IRestRequest
    {
        string Content { get; }
        string ContentType { get; }
        string Url { get; }
        HttpMethod Method { get; }
        AuthenticationHeader Authentication { get; set; }

        ICollection<string> AllowedResponseContentTypes { get; }

        /// <summary>
        /// GetRequestMessage yields the HttpRequestMessage. The header methods take name/value
        /// pairs, and DetectPoisonMessage defaults to true.
        /// </summary>
        HttpRequestMessage GetRequestMessage();
        void AddHeader(string name, string value);
        void UpdateHeader(string name, string value);
        void DetectPoisonMessage(bool detect = true);

        bool NoCompression { get; set; }
    }
}
