using System;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace PoisonIvy.Client
{
    public abstract class HttpDetectionStrategy
    {
        private Action<string> _log;
        private readonly int[] _transientHttpStatusCodes;
        private readonly int[] _transientWebExceptionStatusCodes;

        protected HttpDetectionStrategy(int[] transientHttpStatusCodes): this(transientHttpStatusCodes, null)
        {

        }

        protected HttpDetectionStrategy(int[] transientHttpStatusCodes, int[] transientWebExceptionStatusCodes)
        {
            _transientHttpStatusCodes = transientHttpStatusCodes;
            _transientWebExceptionStatusCodes = transientWebExceptionStatusCodes;
        }
        

        public Action<string> Log
        {
            set { _log = value; }
        }


        public bool IsTransient(Exception ex)
        {
            return ex != null && CheckIsTransient(ex);
        }

        private bool CheckIsTransient(Exception ex)
        {
            HttpRequestException httpRequestException = ex as HttpRequestException;
            WebException webException = ex as WebException;

            if (httpRequestException != null)
            {
                if (ex.InnerException != null)
                {
                    webException = ex.InnerException as WebException;
                }
                else
                {
                    if (httpRequestException.Data.Contains(HttpResponseMessageExtensions.StatusCodeKey))
                    {
                        object statusCode = httpRequestException.Data[HttpResponseMessageExtensions.StatusCodeKey];
                        if (_transientHttpStatusCodes.Contains((int)statusCode))
                        {
                            return true;
                        }
                        else
                        {
                            WriteLog("HttpRequestException with Status '{0}' was deemed to be non-transient.", statusCode);
                            return false;
                        }
                    }

                    return false;
                }                
            }

            if (webException != null)
            {
                if (_transientWebExceptionStatusCodes != null && _transientWebExceptionStatusCodes.Contains((int)webException.Status))
                {
                    return true;
                }

                // 7 = ProtocolError
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse response = webException.Response as HttpWebResponse;

                    if (response != null)
                    {
                        if (_transientHttpStatusCodes.Contains((int)response.StatusCode))
                        {
                            return true;
                        }
                        else
                        {
                            WriteLog("WebException with Status '{0}' and HttpStatusCode '{1}' was deemed to be non-transient.", webException.Status, response.StatusCode);
                            return false;
                        }
                    }
                }

                WriteLog("WebException with Status '{0}' was deemed to be non-transient.", webException.Status);
                return false;
            }

            return false;
        }

        private void WriteLog(string format, params object[] args)
        {
            _log?.Invoke(string.Format(format, args));
        }
    }
}
