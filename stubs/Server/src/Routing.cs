// Stand-in for the app's backend server (provisioning / configuration service): the HTTP listener on 127.0.0.1 and its route table.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    /// <summary>
    /// One request as a route sees it: method, path, query, headers, the body (ungzipped) and the values of the route's {names}.
    /// </summary>
    public sealed class Request
    {
        private readonly HttpListenerRequest _inner;

        public Request(HttpListenerRequest inner, byte[] content)
        {
            _inner = inner;
            Content = content;
            Body = Encoding.UTF8.GetString(content);
            RouteValues = new Dictionary<string, string>();
        }

        public string Body { get; }

        /// <summary>The body as sent (ungzipped), for the routes that take bytes.</summary>
        public byte[] Content { get; }

        public NameValueCollection Query => _inner.QueryString;

        public IDictionary<string, string> RouteValues { get; }

        /// <summary>The server's own address as the client reached it, ending in '/'.</summary>
        public string BaseUrl => $"http://{_inner.Url.Authority}/";

        public string Header(string name) => _inner.Headers[name];

        /// <summary>The fields of an application/x-www-form-urlencoded body.</summary>
        public Dictionary<string, string> Form()
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in Body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = at < 0 ? pair : pair.Substring(0, at);
                var value = at < 0 ? string.Empty : pair.Substring(at + 1);
                form[Decode(key)] = Decode(value);
            }
            return form;
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));
    }

    /// <summary>
    /// An answer: a status, a JSON body (sent in the JSON media type the request accepts) and extra headers.
    /// </summary>
    public sealed class Response
    {
        public Response(int status, JsonNode json)
        {
            Status = status;
            Json = json;
        }

        public int Status { get; }

        public JsonNode Json { get; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>A body sent as it is, in <see cref="ContentType"/>, in place of the JSON.</summary>
        public byte[] Bytes { get; set; }

        public string ContentType { get; set; }

        public static Response Ok(JsonNode json) => new Response(200, json);

        public static Response Raw(int status, byte[] bytes, string contentType) => new Response(status, null) { Bytes = bytes, ContentType = contentType };

        /// <summary>A refusal with an OAuth 2 style body: {"error": ..., "error_description": ...}.</summary>
        public static Response Error(int status, string error, string description)
        {
            return new Response(status, new JsonObject { ["error"] = error, ["error_description"] = description });
        }
    }

    /// <summary>
    /// Routes by method and path, in the order mapped; a pattern segment in braces ("mobile/applications/{id}") takes any one
    /// segment, and a last segment "{*name}" takes the rest of the path (one segment or more, joined by '/').
    /// </summary>
    public sealed class Router
    {
        private readonly List<(string Method, string[] Segments, Func<Request, Response> Handler)> _routes = new List<(string, string[], Func<Request, Response>)>();
        private readonly List<string> _refused = new List<string>();

        public void Map(string method, string pattern, Func<Request, Response> handler)
        {
            _routes.Add((method, pattern.Split('/'), handler));
        }

        /// <summary>Every request to the path or under it is answered 500, as by a service that fails.</summary>
        public void Refuse(string path) => _refused.Add(path.Trim('/'));

        public Response Dispatch(string method, string path, Request request)
        {
            var refused = _refused.FirstOrDefault(r => path.Trim('/').Equals(r, StringComparison.OrdinalIgnoreCase) || path.Trim('/').StartsWith(r + "/", StringComparison.OrdinalIgnoreCase));
            if (refused != null)
            {
                return Response.Error(500, "server_error", $"This server is told to refuse /{refused} (--refuse)");
            }

            var segments = path.Trim('/').Split('/');
            foreach (var route in _routes.Where(r => r.Method == method && (r.Segments.Length == segments.Length
                || (r.Segments[^1].StartsWith("{*") && r.Segments.Length < segments.Length))))
            {
                var values = new Dictionary<string, string>();
                var matched = true;
                for (var i = 0; i < route.Segments.Length && matched; i++)
                {
                    var part = route.Segments[i];
                    if (part.StartsWith("{*"))
                    {
                        values[part.Trim('{', '*', '}')] = string.Join("/", segments.Skip(i).Select(Uri.UnescapeDataString));
                    }
                    else if (part.StartsWith("{") && part.EndsWith("}"))
                    {
                        values[part.Trim('{', '}')] = Uri.UnescapeDataString(segments[i]);
                    }
                    else
                    {
                        matched = string.Equals(part, segments[i], StringComparison.OrdinalIgnoreCase);
                    }
                }

                if (matched)
                {
                    foreach (var value in values)
                    {
                        request.RouteValues[value.Key] = value.Value;
                    }
                    return route.Handler(request);
                }
            }

            return Response.Error(404, "not_found", $"No {method} /{path.Trim('/')} here");
        }
    }

    /// <summary>
    /// Listens on 127.0.0.1 and hands each request to the router; one line a request goes to standard output.
    /// </summary>
    public sealed class HttpServer
    {
        internal static readonly JsonSerializerOptions Readable = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Router _router;

        public HttpServer(int port, Router router)
        {
            _router = router;
            Port = port == 0 ? FreePort() : port;
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public int Port { get; }

        public void Start() => _listener.Start();

        public async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Response response;
            try
            {
                response = _router.Dispatch(context.Request.HttpMethod, context.Request.Url.AbsolutePath, new Request(context.Request, ReadBody(context.Request)));
            }
            catch (Exception e)
            {
                response = Response.Error(500, "server_error", e.Message);
            }

            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} {response.Status}");
            try
            {
                var output = context.Response;
                output.StatusCode = response.Status;
                foreach (var header in response.Headers)
                {
                    output.Headers[header.Key] = header.Value;
                }

                var bytes = response.Bytes ?? Encoding.UTF8.GetBytes(response.Json?.ToJsonString(Readable) ?? string.Empty);
                output.ContentType = response.ContentType ?? JsonMediaType(context.Request) + "; charset=utf-8";
                output.ContentLength64 = bytes.Length;
                output.OutputStream.Write(bytes, 0, bytes.Length);
                output.Close();
            }
            catch (HttpListenerException)
            {
                // the client has gone
            }
        }

        /// <summary>The request body; the app gzips the bodies it posts unless told not to (Content-Encoding: gzip).</summary>
        private static byte[] ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
            {
                return Array.Empty<byte>();
            }

            Stream body = request.InputStream;
            if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
            {
                body = new GZipStream(body, CompressionMode.Decompress);
            }

            using (var content = new MemoryStream())
            {
                body.CopyTo(content);
                return content.ToArray();
            }
        }

        /// <summary>
        /// The app refuses an answer whose media type it did not ask for, so the body goes in the first JSON type
        /// the request accepts (application/json or a versioned application/vnd.…+json).
        /// </summary>
        private static string JsonMediaType(HttpListenerRequest request)
        {
            return request.AcceptTypes?
                .Select(a => a.Split(';')[0].Trim())
                .FirstOrDefault(a => a.EndsWith("json", StringComparison.OrdinalIgnoreCase)) ?? "application/json";
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
