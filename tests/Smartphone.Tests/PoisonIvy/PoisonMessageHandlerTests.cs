using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pelsaro.PoisonIvy.Client;
using PoisonIvy.Client;
using PoisonIvy.Common;
using Polly;
using Xunit;

namespace Smartphone.Tests.PoisonIvy
{
    /// <summary>A listener on 127.0.0.1 that plays a failing server (/status/N answers N) and the poison service.</summary>
    public sealed class FailingServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        public readonly ConcurrentQueue<string> PoisonMessages = new ConcurrentQueue<string>();
        public string BaseAddress { get; }

        public FailingServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); } catch { return; }
                string path = ctx.Request.Url.AbsolutePath;
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                if (path == "/Api/PoisonMessages")
                {
                    PoisonMessages.Enqueue(body);
                    ctx.Response.StatusCode = 202;
                }
                else
                {
                    Requests.Enqueue(path);
                    ctx.Response.StatusCode = int.Parse(path.Substring("/status/".Length));
                }
                ctx.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public class PoisonMessageHandlerTests : IDisposable
    {
        private readonly FailingServer _server = new FailingServer();

        private HttpClient Client() => new HttpClient(new PoisonMessageHandler(new HttpClientHandler(), _server.BaseAddress,
            Policy<HttpResponseMessage>.Handle<Exception>(ex => PoisonMessageHandler.DefaultErrorDetectionStrategy.IsTransient(ex))
                .WaitAndRetryAsync(new[] { TimeSpan.FromMilliseconds(5), TimeSpan.FromMilliseconds(5) })));

        [Fact]
        public async Task A_request_that_keeps_failing_with_a_poison_status_is_retried_then_sent_to_the_poison_service()
        {
            using (var client = Client())
            {
                var response = await client.PostAsync(_server.BaseAddress + "status/500", new StringContent("{\"order\":42}"));

                Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
                Assert.Equal(3, _server.Requests.Count);
                Assert.Single(_server.PoisonMessages);
                _server.PoisonMessages.TryPeek(out string json);
                var message = JObject.Parse(json).ToObject<HttpPoisonMessage>();
                Assert.Equal(_server.BaseAddress + "status/500", message.Request.Url);
                Assert.Equal("POST", message.Request.Method);
                Assert.Equal("{\"order\":42}", System.Text.Encoding.UTF8.GetString(message.Request.Content));
                Assert.Equal(500, message.Response.StatusCode);
                Assert.Equal(_server.BaseAddress, message.BaseUrl);
            }
        }

        [Fact]
        public async Task A_failure_the_strategy_does_not_list_comes_back_as_it_failed()
        {
            using (var client = Client())
            {
                var response = await client.GetAsync(_server.BaseAddress + "status/503");

                Assert.Equal(HttpStatusCode.ServiceUnavailable, response.StatusCode);
                Assert.Single(_server.Requests);
                Assert.Empty(_server.PoisonMessages);
            }
        }

        [Fact]
        public async Task A_request_marked_not_to_detect_poison_passes_straight_through()
        {
            using (var client = Client())
            {
                var request = new HttpRequestMessage(HttpMethod.Get, _server.BaseAddress + "status/500");
                var response = await client.SendAsync(request, false);

                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Single(_server.Requests);
                Assert.Empty(_server.PoisonMessages);
            }
        }

        [Fact]
        public async Task The_poison_message_service_posts_a_message_to_the_service()
        {
            using (var client = new PoisonMessageClient(_server.BaseAddress))
            {
                var message = new HttpPoisonMessage { BaseUrl = "http://origin/", Response = new HttpPoisonResponse { StatusCode = 404 } };
                var response = await client.PoisonMessages.SendAsync(message);

                Assert.Equal(HttpStatusCode.Accepted, response.StatusCode);
                _server.PoisonMessages.TryPeek(out string json);
                Assert.Equal(message.Id, JObject.Parse(json).ToObject<HttpPoisonMessage>().Id);
            }
        }

        public void Dispose() => _server.Dispose();
    }

    public class DetectionStrategyTests
    {
        private static HttpRequestException Failed(int status) =>
            new HttpRequestException("failed") { Data = { { global::PoisonIvy.Client.HttpResponseMessageExtensions.StatusCodeKey, (HttpStatusCode)status } } };

        [Theory]
        [InlineData(503, false, true)]
        [InlineData(500, false, false)]
        [InlineData(500, true, true)]
        public void The_transient_strategy_lists_gateway_and_timeout_statuses(int status, bool internalServerErrorIsTransient, bool transient)
        {
            Assert.Equal(transient, new HttpTransientErrorDetectionStrategy(internalServerErrorIsTransient).IsTransient(Failed(status)));
        }

        [Fact]
        public void Web_exceptions_are_transient_by_their_status()
        {
            var strategy = new HttpTransientErrorDetectionStrategy();
            Assert.True(strategy.IsTransient(new WebException("timeout", WebExceptionStatus.Timeout)));
            Assert.True(strategy.IsTransient(new HttpRequestException("x", new WebException("closed", WebExceptionStatus.ConnectionClosed))));
            Assert.False(strategy.IsTransient(new WebException("trust", WebExceptionStatus.TrustFailure)));
            Assert.False(strategy.IsTransient(new HttpRequestException("no status")));
            Assert.False(strategy.IsTransient(null));
        }
    }
}
