using System;
using Smartphone.Core.Framework.Tracing;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// The application's Seq server, read from the "SeqSettings" object of the global configuration.
    /// </summary>
    public class SeqSettings
    {
        public string ServerUrl { get; set; }

        public string ApiKey { get; set; }

        public bool LogFrameworkEvents { get; set; }

        public bool InitializeTraceLogging { get; set; }

        public TraceLevel TraceLevel { get; set; }

        public SourceOperation SourceOperation { get; set; }

        public bool AreValid()
        {
            Uri uri;
            return Uri.TryCreate(ServerUrl, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
