/*
 * Builds a form-encoded body from key/value pairs instead of from a stored string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace Smartphone.Core.Framework.RestClient
{
    public class XFormRestRequest : RestRequest
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        public XFormRestRequest(string url, HttpMethod method, string contentType) : base(url, method, contentType)
        {
        }

        public XFormRestRequest(string url) : base(url, HttpMethod.Post, "application/x-www-form-urlencoded")
        {
        }

        public override string Content
        {
            get
            {
                // Pairs are joined as given, without escaping, so a=1 and b=2 give "a=1&b=2". The
                // base class then gzips this body unless NoCompression is set.
                var content = _params.Select(p => $"{p.Key}={p.Value}");
                return string.Join("&", content);
            }
        }

        public void AddParameter(string key, string value)
        {
            // Setting an existing key replaces its value.
            _params[key] = value;
        }
    }
}
