using Smartphone.Core.SAL.MessagingObjects;

namespace Smartphone.Core.Device
{
    /// <summary>
    /// The result of a login or logoff with the identity server.
    /// </summary>
    public class IDSResult
    {
        public IDSResult()
        {
        }

        public IDSResult(OAuth2Token token)
        {
            Token = token;
        }

        /// <summary>
        /// A failed login or logoff.
        /// </summary>
        public static IDSResult Failed => new IDSResult { Error = true };

        /// <summary>
        /// A login or logoff the user cancelled: no token, and no error to report.
        /// </summary>
        public static IDSResult Cancelled => new IDSResult();

        /// <summary>
        /// The token issued by a successful login.
        /// </summary>
        public OAuth2Token Token { get; private set; }

        /// <summary>
        /// Whether the identity server could not be used.
        /// </summary>
        public bool Error { get; set; }
    }
}
