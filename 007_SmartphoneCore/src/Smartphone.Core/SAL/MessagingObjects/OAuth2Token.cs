namespace Smartphone.Core.SAL.MessagingObjects
{
    /// <summary>
    /// The token response of an OAuth2 token endpoint; the property names are those of the JSON response.
    /// </summary>
    public class OAuth2Token
    {
        public string access_token { get; set; }

        public string refresh_token { get; set; }

        public string id_token { get; set; }

        public string token_type { get; set; }

        public string scope { get; set; }

        public int expires_in { get; set; }

        /// <summary>
        /// The version of the server that issued the token.
        /// </summary>
        public string server_version { get; set; }
    }
}
