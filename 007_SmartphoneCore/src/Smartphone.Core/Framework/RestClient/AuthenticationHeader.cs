/*
 * Holds an authentication scheme and its token as a plain, mutable pair of strings.
 */
namespace Smartphone.Core.Framework.RestClient {
    public class AuthenticationHeader {
        public AuthenticationHeader(string scheme, string token) {
            Scheme = scheme;
            Token = token;
        }

        public string Scheme { get; set; }

        public string Token { get; set; }
    }
}
