using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Posts the application's log events, with the device's details, in batches to the HTTP endpoint of its configuration.
    /// Each batch is a JSON array of events; a batch the endpoint refuses is sent again later.
    /// </summary>
    public class HttpSinkLoggingHandler : ILoggingHandler
    {
        private readonly Logger _logger;

        public HttpSinkLoggingHandler(HttpSinkSettings settings, LogAreas logAreas)
        {
            LogAreas = logAreas;
            LogFrameworkEvents = settings.LogFrameworkEvents;
            _logger = LoggingHelper.Activate(LoggingHelper.CreateConfiguration(true)
                .WriteTo.Sink(new HttpBatchSink(new Uri(settings.RequestUri)), new BatchingOptions())
                .CreateLogger());
        }

        public bool LogFrameworkEvents { get; set; }

        public LogAreas LogAreas { get; private set; }

        public void LogMessage(LoggingLevel level, string message, object[] values = null, bool sendCacheLog = false)
        {
            LoggingHelper.Write(_logger, level, message, values, sendCacheLog);
        }

        public void LogException(Exception e)
        {
            LoggingHelper.Write(_logger, e, null);
        }

        private class HttpBatchSink : IBatchedLogEventSink
        {
            private static readonly HttpClient Client = new HttpClient();
            private readonly JsonFormatter _formatter = new JsonFormatter(closingDelimiter: string.Empty, renderMessage: true);
            private readonly Uri _requestUri;

            public HttpBatchSink(Uri requestUri)
            {
                _requestUri = requestUri;
            }

            public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
            {
                var body = new StringWriter();
                body.Write('[');
                var first = true;
                foreach (var logEvent in batch)
                {
                    if (!first)
                    {
                        body.Write(',');
                    }
                    _formatter.Format(logEvent, body);
                    first = false;
                }
                body.Write(']');

                using (var content = new StringContent(body.ToString(), Encoding.UTF8, "application/json"))
                using (var response = await Client.PostAsync(_requestUri, content).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                }
            }

            public Task OnEmptyBatchAsync()
            {
                return Task.CompletedTask;
            }
        }
    }
}
