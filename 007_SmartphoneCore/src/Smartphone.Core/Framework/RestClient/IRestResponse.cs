/*
 * Response contract holding raw Content, the StatusCode, any ErrorException, the
 * HttpResponseMessage and the originating IRestRequest, with IsSuccess as a method.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Smartphone.Core.Framework.RestClient
{
    public interface IRestResponse
    {
        string Content { get; }
        HttpStatusCode StatusCode { get; }
        Exception ErrorException { get; }

        HttpResponseMessage ResponseMessage { get; }
        IRestRequest RestRequest { get; }

        bool IsSuccess();

    }

    /// <summary>
    /// Adds typed Data alongside the raw Content string.
    /// </summary>
    public interface IRestResponse<T> : IRestResponse
    {
        T Data { get; }
    }
}
