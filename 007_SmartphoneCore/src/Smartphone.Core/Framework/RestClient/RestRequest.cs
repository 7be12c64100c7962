/*
 * Describes one outgoing HTTP call and turns it into an HttpRequestMessage. The constructor sets
 * the content type and a matching Accept entry, and the properties and methods collect headers,
 * authentication, caching and body settings. GetRequestMessage applies them all to a new message
 * on each call. It builds either a multipart form body or a UTF-8 body, gzip-compressed unless
 * NoCompression is set.
 */
using System.Net.Http.Headers;
using Pelsaro.PoisonIvy.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework.RestClient
{
    public class RestRequest : IRestRequest
    {
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until DetectPoisonMessage is called, so an untouched request never sets the
        /// flag on the message.
        /// </summary>
        private bool? _detectPosionMessages;

        public RestRequest(string url, HttpMethod method, string defaultContentType = "application/json")
        {
            Url = url;
            Method = method;

            // With a null or empty default, ContentType and AllowedResponseContentTypes both stay
            // null. No Accept header is then sent, and the response check accepts any type.
            if (!string.IsNullOrEmpty(defaultContentType))
            {
                // A type containing "pelsaro.msd" is replaced by the fixed versioned type for
                // ContentType, while the Accept list below keeps the text exactly as passed in.
                ContentType = defaultContentType.Contains("pelsaro.msd") ? "application/vnd.pelsaro.msd.v1+json" : defaultContentType;

                // Set a default accept type equal to contentType
                AllowedResponseContentTypes = new List<string>
                {
                    defaultContentType
                };
            }
        }

        public bool MultipartContent { get; set; } = false;
        public JObject MultipartHeader { get; set; }
        public string MultipartHeaderName { get; set; }
        public string MultipartContentName { get; set; }
        public string MultipartFileName { get; set; }
        public virtual string Content { get; set; }
        public virtual string ContentType { get; set; }
        public bool SuppressDefaultMediaType { get; set; } = false;
        public string Url { get; set; }
        public HttpMethod Method { get; set; }

        public ICollection<string> AllowedResponseContentTypes { get; private set; }
        public bool NoCompression { get; set; }
        public AuthenticationHeader Authentication { get; set; }
        public DateTimeOffset? IfModifiedSince { get; set; }
        public CacheControlHeaderValue CacheControl { get; set; }

        public void DetectPoisonMessage(bool detect = true)
        {
            _detectPosionMessages = detect;
        }

        /// <summary>
        /// Adds to the Accept list, creating the list when the constructor left it null.
        /// </summary>
        public void SetCustomAcceptType(string acceptType)
        {
            if (AllowedResponseContentTypes == null)
            {
                AllowedResponseContentTypes = new List<string>()
                {
                    acceptType
                };
            }
            else
            {
                AllowedResponseContentTypes.Add(acceptType);
            }
        }

        public void AddHeader(string name, string value)
        {
            // Dictionary.Add throws for a name that was already added; UpdateHeader replaces the
            // value instead.
            _headers.Add(name, value);
        }

        public void UpdateHeader(string name, string value)
        {
            if (_headers.ContainsKey(name))
            {
                _headers[name] = value;
            }
            else
            {
                _headers.Add(name, value);
            }
        }

        public HttpRequestMessage GetRequestMessage()
        {
            var request = new HttpRequestMessage(Method, Url);

            if (Authentication != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(Authentication.Scheme,
                    Authentication.Token);
            }

            if (IfModifiedSince != null)
            {
                request.Headers.IfModifiedSince = IfModifiedSince;
            }

            if (CacheControl != null)
            {
                request.Headers.CacheControl = CacheControl;
            }

            if (_detectPosionMessages != null)
            {
                request.DetectPoisonMessage(_detectPosionMessages.Value);
            }

            // These go to the request headers, so a content header such as Content-Type added here
            // makes HttpRequestHeaders.Add throw.
            foreach (var header in _headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            if (AllowedResponseContentTypes != null)
            {
                foreach (var ct in AllowedResponseContentTypes)
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(ct));
                }
            }

            // An empty Content leaves the message without a body, even when the multipart settings
            // are filled in.
            if (!string.IsNullOrEmpty(Content))
            {
                if (MultipartContent)
                {
                    var multipartContent = new MultipartFormDataContent();

                    // Add header
                    var header = new StringContent(JsonConvert.SerializeObject(MultipartHeader));
                    // The header part is MultipartHeader serialized to JSON and named
                    // MultipartHeaderName.
                    header.Headers.Add("Content-Disposition", $"form-data; name=\"{MultipartHeaderName}\"");
                    multipartContent.Add(header, MultipartHeaderName);

                    // Add file
                    var file = new StreamContent(new MemoryStream(Convert.FromBase64String(this.Content)));
                    file.Headers.Add("Content-Type", ContentType);
                    file.Headers.Add("Content-Disposition",
                        $"form-data; name=\"{MultipartContentName}\"; filename=\"{MultipartFileName}\"");
                    // Content-Disposition is already set on this part, so MultipartFormDataContent
                    // keeps it and the form name is MultipartContentName, not "file".
                    multipartContent.Add(file, "file", MultipartFileName);


                    request.Content = multipartContent;
                }
                else
                {
                    var bytes = Encoding.UTF8.GetBytes(Content);
                    ByteArrayContent byteArrayContent = null;

                    if (!NoCompression)
                    {
                        using (var outStream = new MemoryStream())
                        {
                            // The GZipStream is disposed before ToArray so its final block gets
                            // written; ToArray still works after that disposal closes the
                            // MemoryStream.
                            using (var tinyStream = new GZipStream(outStream, CompressionMode.Compress))
                                tinyStream.Write(bytes, 0, bytes.Length);
                            byteArrayContent = new ByteArrayContent(outStream.ToArray());
                            byteArrayContent.Headers.ContentEncoding.Add("gzip");
                        }
                    }
                    else
                    {
                        byteArrayContent = new ByteArrayContent(bytes);
                    }

                    // Appends charset=utf-8 unless SuppressDefaultMediaType is set. ContentType
                    // must not be null here, because MediaTypeHeaderValue rejects null.
                    byteArrayContent.Headers.ContentType = SuppressDefaultMediaType ? new MediaTypeHeaderValue(ContentType) : new MediaTypeHeaderValue(ContentType) { CharSet = "utf-8" };
                    request.Content = byteArrayContent;
                }
            }

            return request;
        }
    }
}
