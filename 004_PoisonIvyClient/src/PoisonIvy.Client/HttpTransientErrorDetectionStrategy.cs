using System.Linq;
using System.Net.Http;

namespace PoisonIvy.Client
{
    public class HttpTransientErrorDetectionStrategy : HttpDetectionStrategy
    {
        public HttpTransientErrorDetectionStrategy(bool internalServerErrorIsTransient = false) : base(GetTransientHttpStatusCodes(internalServerErrorIsTransient), WebExceptionStatuses)
        {

        }

        private static int[] GetTransientHttpStatusCodes(bool internalServerErrorIsTransient)
        {
            return internalServerErrorIsTransient ? DefaultHttpStatusCodes.Union(new[] { 500 }).ToArray() : DefaultHttpStatusCodes;
        }

        private static readonly int[] DefaultHttpStatusCodes = { 504, 503, 408 };
        private static readonly int[] WebExceptionStatuses = { 8, 14, 6 };


        
    }
}
