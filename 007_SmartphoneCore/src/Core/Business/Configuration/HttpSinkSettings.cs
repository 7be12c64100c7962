using System;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// The HTTP endpoint that receives the application's log events in batches, read from the "HttpSinkSettings"
    /// object of the global configuration.
    /// </summary>
    public class HttpSinkSettings
    {
        public string RequestUri { get; set; }

        public bool LogFrameworkEvents { get; set; }

        public bool InitializeTraceLogging { get; set; }

        public TraceLevel TraceLevel { get; set; }

        public SourceOperation SourceOperation { get; set; }

        public bool AreValid()
        {
            Uri uri;
            return Uri.TryCreate(RequestUri, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
