using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Framework
{
    public static class JObjectExtensions
    {
        /// <summary>
        /// this make all the jObject created without extra line info properties. (Those info make the jobject string is not matching the format as expected.)
        /// </summary>
        public static JObject ParseJsonIgnoreLineInfo(this string jsonString)
        {
            // Throws JsonReaderException when the text is not a JSON object.
            return JObject.Parse(jsonString, Loadsetting);
        }

        /// <summary>
        /// this make all the jObject created without extra line info properties. (Those info make the jobject string is not matching the format as expected.)
        /// </summary>
        public static JToken ParseJTokenIgnoreLineInfo(this string jsonString)
        {
            return JToken.Parse(jsonString, Loadsetting);
        }

        /// <summary>
        /// Declared after the methods, but as a static readonly field it is set before either
        /// method first runs.
        /// </summary>
        private static readonly JsonLoadSettings Loadsetting = new JsonLoadSettings { LineInfoHandling = LineInfoHandling.Ignore };
    }
}
