using System.Net.Http;

namespace Pelsaro.PoisonIvy.Client
{
    public static class HttpRequestMessageExtensions
    {
        public const string DetectPoisonMessaageKey = "DetectPoisonMessaage";

        public static HttpRequestMessage DetectPoisonMessage(this HttpRequestMessage request, bool detect = true)
        {
            if (request == null)
            {
                return null;
            }

            request.Properties[DetectPoisonMessaageKey] = detect;
            return request;
        }
    }
}
