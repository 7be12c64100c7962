namespace Smartphone.Core.Framework.RestClient
{
    /// <summary>
    /// Versions of the server's media type, passed to <see cref="RestClient.MediaType"/>.
    /// </summary>
    public static class MimeType
    {
        /// <summary>
        /// The first version of the JSON media type (application/vnd.pelsaro.msd.v1+json).
        /// </summary>
        public const byte Json = 1;
    }
}
