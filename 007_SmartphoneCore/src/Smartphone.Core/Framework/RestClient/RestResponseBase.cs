/*
 * Holds the shared state of a REST response and checks an HttpResponseMessage before subclasses
 * read its body. SetResponse records the message and its status, and marks the environment broken
 * when no message arrived. It also rejects a body whose media type is not among the request's
 * allowed response types. Derived types call it first and then read the content.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework.Logging;
using Environment = Smartphone.Core.SAL.Environment;

namespace Smartphone.Core.Framework.RestClient
{
    public abstract class RestResponseBase : IRestResponse 
    {
        public string Content { get; protected set; }
        public HttpStatusCode StatusCode { get; set; }
        public Exception ErrorException { get; set; }
        public HttpResponseMessage ResponseMessage { get; protected set; }
        public IRestRequest RestRequest { get; protected set; }
        
        public virtual bool IsSuccess()
        {
            // Success needs no recorded exception, a message, and a 2xx status.
            return ErrorException == null && ResponseMessage != null && ResponseMessage.IsSuccessStatusCode;
        }

        public virtual Task SetResponse(HttpResponseMessage httpResponseMessage, IRestRequest request, Environment environment = null)
        {
            ResponseMessage = httpResponseMessage;

            if (httpResponseMessage != null)
            {
                StatusCode = httpResponseMessage.StatusCode;
            }
            else
            {
                // The failure is logged and the environment flagged only when an environment is
                // given; the exception is thrown either way.
                if (environment != null)
                {
                    ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Error, "Could not get response - The environment is in broken state ", null, false);
                    environment.IsBroken = true;
                }

                // StatusCode here is whatever was set before, because a null message carries no
                // status.
                throw new Exception($"Failed to receive response - response message is null with StatusCode: {StatusCode}");
            }

            if (httpResponseMessage.Content != null)
            {
                // The type check runs only for a known positive length, so empty bodies and bodies
                // without a Content-Length header pass unchecked.
                if (httpResponseMessage.Content.Headers?.ContentLength > 0)
                {
                    var contentType = httpResponseMessage.Content.Headers.ContentType;
                    if (!ContentTypeIsValidForRequest(request, contentType))
                    {
                        var expected = string.Join(", ", request.AllowedResponseContentTypes);
                        var pretty = contentType?.MediaType ?? "'Empty'";

                        throw new Exception($"Content type was expected to be one of '{expected}' but was '{pretty}'");
                    }
                }
            }

            return Task.CompletedTask;
        }

        private bool ContentTypeIsValidForRequest(IRestRequest request,
            MediaTypeHeaderValue responseContentType)
        {
            if (responseContentType != null)
            {
                if (request.AllowedResponseContentTypes == null)
                    return true;

                if (request.AllowedResponseContentTypes.Contains("*/*"))
                    return true;

                return request.AllowedResponseContentTypes.Any(ct => string.Equals(ct,
                    responseContentType.MediaType, StringComparison.OrdinalIgnoreCase));
            }

            return true;
        }
    }
}
