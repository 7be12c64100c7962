namespace Smartphone.Core.Framework.RestClient
{
    /// <summary>
    /// Versions of the media type of a request, passed to <see cref="RestClient.MediaType"/>.
    /// </summary>
    public static class RestRequestMediaType
    {
        /// <summary>
        /// The first version of the JSON media type (application/vnd.pelsaro.msd.v1+json).
        /// </summary>
        public const byte Json = MimeType.Json;
    }
}
