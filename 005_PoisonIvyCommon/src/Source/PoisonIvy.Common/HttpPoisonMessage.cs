/*
 * Records a failed HTTP exchange as plain data: an id, a failure time, a base URL, and copies of
 * the request and response. The extension methods build these copies from HttpRequestMessage and
 * HttpResponseMessage. They take the method, URI and version, or the status, merge message and
 * content headers into one list, and read bodies into byte arrays. ToPoisonMessageAsync combines
 * both conversions, doing the request first and then the response. ToRawAsync instead writes a
 * request out as HTTP-style text.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PoisonIvy.Common {
    public class HttpPoisonMessage {
        public Guid Id { get; set; }

        public DateTimeOffset DateOfFailure { get; set; }

        public string BaseUrl { get; set; }

        public HttpPoisonRequest Request { get; set; }

        public HttpPoisonResponse Response { get; set; }

        /// <summary>
        /// Each instance gets a fresh id and the local time at construction, so DateOfFailure marks
        /// when this object was built, not when the request was sent.
        /// </summary>
        public HttpPoisonMessage() {
            Id = Guid.NewGuid();
            DateOfFailure = DateTimeOffset.Now;
        }
    }

    public class HttpPoisonRequest {
        public string Method { get; set; }

        public string Url { get; set; }

        public string Version { get; set; }

        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; set; }

        public byte[] Content { get; set; }
    }

    public class HttpPoisonResponse {
        public int StatusCode { get; set; }

        public string ReasonPhrase { get; set; }

        public IEnumerable<KeyValuePair<string, IEnumerable<string>>> Headers { get; set; }

        public byte[] Content { get; set; }
    }

    public static class HttpRequestMessageExtensions {
        public static async Task<string> ToRawAsync(this HttpRequestMessage request) {
            if (request == null) {
                throw new ArgumentNullException(nameof(request));
            }

            var raw = new System.Text.StringBuilder();
            raw.AppendLine($"{request.Method} {request.RequestUri} HTTP/{request.Version}");

            // A header with several values is written on one line, with the values joined by "; ".
            foreach (var header in request.Headers)
                raw.AppendLine($"{header.Key}: {string.Join("; ", header.Value)}");

            if (request.Content != null) {
                foreach (var header in request.Content.Headers)
                    raw.AppendLine($"{header.Key}: {string.Join("; ", header.Value)}");

                // The empty line separates the headers from the body, which is read as text.
                raw.AppendLine();
                raw.AppendLine(await request.Content.ReadAsStringAsync());
            }

            return raw.ToString();
        }

        public static async Task<HttpPoisonRequest> ToPoisonRequestAsync(this HttpRequestMessage request) {
            if (request == null) {
                throw new ArgumentNullException(nameof(request));
            }

            var poisonRequest = new HttpPoisonRequest {
                Method = request.Method.Method,
                Url = request.RequestUri.ToString(),
                Version = request.Version.ToString()
            };

            // Message headers come first; content headers such as Content-Type are appended after
            // them, and only when there is a body.
            var headers = new List<KeyValuePair<string, IEnumerable<string>>>(request.Headers);

            if (request.Content != null) {
                headers.AddRange(request.Content.Headers);

                // The body is copied into a memory stream and rewound to position 0, so the
                // StreamContent that wraps it reads from the start.
                var ms = new System.IO.MemoryStream();
                await request.Content.CopyToAsync(ms).ConfigureAwait(false);
                ms.Position = 0;

                var content = new StreamContent(ms);
                poisonRequest.Content = await content.ReadAsByteArrayAsync();
            }

            poisonRequest.Headers = headers;
            return poisonRequest;
        }
    }

    public static class HttpResponseMessageExtensions {
        /// <summary>
        /// A null request or response is not checked here; the inner conversion throws
        /// ArgumentNullException. BaseUrl is not set by this method.
        /// </summary>
        public static async Task<HttpPoisonMessage> ToPoisonMessageAsync(this HttpResponseMessage response, HttpRequestMessage request) {
            var message = new HttpPoisonMessage {
                Request = await request.ToPoisonRequestAsync(),
                Response = await response.ToPoisonResponseAsync()
            };

            return message;
        }

        public static async Task<HttpPoisonResponse> ToPoisonResponseAsync(this HttpResponseMessage response) {
            if (response == null) {
                throw new ArgumentNullException(nameof(response));
            }

            // Casting the enum gives the numeric code, e.g. HttpStatusCode.NotFound becomes 404.
            var poisonResponse = new HttpPoisonResponse {
                StatusCode = (int) response.StatusCode,
                ReasonPhrase = response.ReasonPhrase
            };

            var headers = new List<KeyValuePair<string, IEnumerable<string>>>(response.Headers);

            if (response.Content != null) {
                headers.AddRange(response.Content.Headers);
                poisonResponse.Content = await response.Content.ReadAsByteArrayAsync();
            }

            poisonResponse.Headers = headers;
            return poisonResponse;
        }
    }
}
