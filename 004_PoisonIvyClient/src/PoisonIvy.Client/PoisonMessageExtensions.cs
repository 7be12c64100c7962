using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace PoisonIvy.Client
{
    public static class PoisonMessageExtensions
    {
        private const string PoisonMessagePath = "Api/PoisonMessages";

        public static HttpRequestMessage ToRequest(this Common.HttpPoisonMessage message, string baseAddress)
        {
            StringContent requestContent = new StringContent(JsonConvert.SerializeObject(message), Encoding.UTF8, "application/json");
            var uri = new Uri(new Uri(baseAddress), PoisonMessagePath);
            return new HttpRequestMessage(HttpMethod.Post, uri) { Content = requestContent };
        }
    }
}
