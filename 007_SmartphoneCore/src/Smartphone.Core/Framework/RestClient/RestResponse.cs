/*
 * Provides ready-made responses with fixed status codes that do not come from a network call.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Framework.RestClient
{
    //AKA synchron call
    public class RestResponse : RestResponseBase
    {
        /// <summary>
        /// Each access builds a new response, so callers never share one instance.
        /// </summary>
        public static RestResponse Success => new RestResponse(new HttpResponseMessage(HttpStatusCode.OK));
        public static RestResponse BadRequest => new RestResponse(new HttpResponseMessage(HttpStatusCode.BadRequest));
        public static RestResponse Unauthorized => new RestResponse(new HttpResponseMessage(HttpStatusCode.Unauthorized));

        private RestResponse(HttpResponseMessage response, SAL.Environment environment = null) 
        {
            // Blocks on SetResponse without a request. This works because these bodiless messages
            // never reach the content-type check, which needs a positive content length.
            SetResponse(response, null, environment).Wait();
        }
    }

    public class RestResponse<T> : RestResponseBase
    {
        /// <summary>
        /// Returns a RestResponseReadAsStream with status 400. Since the status is not OK, no body
        /// is read and Data keeps its default. The method's own T sets the Data type.
        /// </summary>
        public static async Task<IRestResponse<T>> BadRequest<T>(IRestRequest request)
        {
            var test = new RestResponseReadAsStream<T>();
            await test.SetResponse(new HttpResponseMessage(HttpStatusCode.BadRequest), request);
            return test;
        }
    }
}
