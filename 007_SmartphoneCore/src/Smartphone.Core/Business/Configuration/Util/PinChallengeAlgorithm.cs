using System;
using System.Security.Cryptography;
using System.Text;

namespace Smartphone.Core.Business.Configuration.Util
{
    /// <summary>
    /// Computes the response to a PIN challenge: the device shows a challenge, the supervisor's side computes the
    /// same response from it, and the user types that response back in.
    /// </summary>
    public static class PinChallengeAlgorithm
    {
        /// <summary>
        /// Returns the four digit response for the given challenge.
        /// </summary>
        public static string Hash(string challenge)
        {
            using (var sha = SHA256.Create())
            {
                var digest = sha.ComputeHash(Encoding.UTF8.GetBytes((challenge ?? string.Empty).Trim()));
                return (BitConverter.ToUInt32(digest, 0) % 10000).ToString("D4");
            }
        }
    }
}
